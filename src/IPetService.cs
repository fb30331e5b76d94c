/*
 * Declares the pet data record and the contract for loading pet definitions from XML.
 */
using System.Xml;
using UnityEngine;

public class PetData : ActorData {
	public string LWFName;
}

public abstract class IPetService : ILoaded<XmlDocument> {
	public abstract void Load(XmlDocument xmlDoc);
	public abstract PetData GetPetData(int id, int position);
}
