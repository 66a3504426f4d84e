// The online match's scenes: the room ("multijoining"), the meeting of the two players ("multimodeinfo"), and the
// networked object that carries their messages.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void RegisterOnline()
	{
		Engine.RegisterPrefab("NetController", () => new GameObject("NetController", typeof(PhotonView), typeof(OSNetViewController)));
		Engine.RegisterScene("multijoining", MultiJoining);
		Engine.RegisterScene("multimodeinfo", MultiModeInfo);
	}

	// The player's portrait and record, a public room, a private room by its name, and the way back to the selection.
	static void MultiJoining()
	{
		Singletons();
		Basics();
		GameObject canvas = SceneCanvas();
		MultiJoiningButtonPanel panel = Ui<MultiJoiningButtonPanel>(canvas, "MultiJoining");
		panel.LeftPortraitPanel = Portrait(panel.gameObject, "Left");
		panel.InfoText = Ui<Text>(panel.gameObject, "Info");
		panel.InfoText.text = "Play a public match, or make or join a private room by its name";
		panel.RoomNameInput = Ui<InputField>(panel.gameObject, "RoomName");
		Label(Ui<Button>(panel.gameObject, "PublicRoom"), "Public match").onClick.AddListener(panel.OnPublicRoom);
		Label(Ui<Button>(panel.gameObject, "CreatePrivateRoom"), "Make a private room").onClick.AddListener(panel.OnCreatePrivateRoom);
		Label(Ui<Button>(panel.gameObject, "JoinPrivateRoom"), "Join a private room").onClick.AddListener(panel.OnJoinPrivateRoom);
		Label(Ui<Button>(panel.gameObject, "Back"), "Back").onClick.AddListener(panel.OnBack);
	}

	// Both players' portraits and records, the stage that each chose (the element that the controller copies), the
	// countdown, what the connection does, and Back.
	static void MultiModeInfo()
	{
		Singletons();
		Basics();
		GameObject canvas = SceneCanvas();
		MultiModeInfoController info = Ui<MultiModeInfoController>(canvas, "MultiModeInfo");
		info.LeftPortraitPanel = Portrait(info.gameObject, "Left");
		info.RightPortraitPanel = Portrait(info.gameObject, "Right");
		info.LeftPortrait = (RectTransform)info.LeftPortraitPanel.transform;
		info.RightPortrait = (RectTransform)info.RightPortraitPanel.transform;
		info.LabelContainerRectTransform = Ui<RectTransform>(info.gameObject, "LabelContainer");
		info.Label = Ui<Text>(info.LabelContainerRectTransform.gameObject, "Label");
		info.Label.text = "Online match";
		info.ConnectionInfoText = Ui<Text>(info.gameObject, "ConnectionInfo");
		info.CounterLabelText = Ui<Text>(info.gameObject, "Counter");
		info.RiseUpCurve = Linear;
		info.SelectionElement = Ui<SelectionElement>(Ui<RectTransform>(info.gameObject, "Stages").gameObject, "Stage");
		info.SelectionElement.Label = Ui<Text>(info.SelectionElement.gameObject, "StageName");
		info.SelectionBottomButtonLeft = Ui<RectTransform>(info.gameObject, "BackContainer");
		LabelledButton<SelectionBottomButton>(info.SelectionBottomButtonLeft.gameObject, "Back");
		info.SelectionBottomButtonRight = Ui<RectTransform>(info.gameObject, "SelectContainer");
		LabelledButton<SelectionBottomButton>(info.SelectionBottomButtonRight.gameObject, "Select");
	}

	// A player's portrait with his name and, shown online, his record: wins and losses, matches abandoned, ranking place.
	static PortraitPanel Portrait(GameObject parent, string side)
	{
		PortraitPanel panel = Ui<PortraitPanel>(parent, side + "Portrait");
		panel.PortraitName = Ui<Text>(panel.gameObject, side + "Name");
		panel.PortraitImage = Ui<Image>(panel.gameObject, side + "PortraitImage");
		panel.PortraitMultiStat = Ui<RectTransform>(panel.gameObject, side + "Record").gameObject;
		panel.PortraitWinLoseText = Ui<Text>(panel.PortraitMultiStat, side + "WinsLosses");
		panel.PortraitAbandonedText = Ui<Text>(panel.PortraitMultiStat, side + "Abandoned");
		panel.PortraitPlaceText = Ui<Text>(panel.PortraitMultiStat, side + "Place");
		panel.IsRightSide = side == "Right";
		panel.GreenSet = new PortraitPanel.ThemeSet { FontColor = new Color(0.4f, 0.8f, 0.3f, 1f) };
		panel.BlueSet = new PortraitPanel.ThemeSet { FontColor = new Color(0.3f, 0.6f, 1f, 1f) };
		return panel;
	}
}
