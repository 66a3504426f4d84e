/*
 * Pairs an atom index with its type for .NET ISerializable; GetObjectData and the protected
 * constructor must use the same keys, Index and Type, to round-trip.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

[Serializable]
public class AtomDesc : ISerializable
{
	public int Index{get;set;}
	public Atom.AtomType Type{get;set;}

	public AtomDesc(int index, Atom.AtomType type) {
		this.Index = index;
		this.Type = type;
	}

	protected AtomDesc(SerializationInfo info, StreamingContext context) {
		this.Index = info.GetInt32("Index");
		this.Type = (Atom.AtomType)info.GetInt32("Type");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context) {
		info.AddValue("Index", this.Index);
		info.AddValue("Type", this.Type);
	}
}
