/*
 * Turns parsed pet XML into actor data for one slot. Load parses the document, and GetPetData
 * reads the parsed result directly, so Load must run first. Each GetPetData call picks a pet and
 * its position entry, converts design coordinates to world units, and builds animation scales and
 * file paths from the pet file, a facing prefix and an animation suffix.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class PetService : IPetService {

	/// <summary>
	/// Facing prefix for idle and forward walking, indexed by position; position 3 gives "Right",
	/// so the idle path ends in "RightIdle".
	/// </summary>
	string[] ForwardFaces = { "Top", "TopRight", "TopRight", "Right", "Right", "BottomRight", "BottomRight", "Bottom", "Bottom", "BottomRight", "BottomRight", "Right", "Right", "TopRight", "TopRight" };
	/// <summary>
	/// Backward counterpart, indexed the same way but with top and bottom swapped: position 1 gives
	/// "BottomRight" here but "TopRight" above.
	/// </summary>
	string[] BackwardFaces = { "Bottom", "BottomRight", "BottomRight", "Right", "Right", "TopRight", "TopRight", "Top", "Top", "TopRight", "TopRight", "Right", "Right", "BottomRight", "BottomRight" };

	/// <summary>
	/// Both walking directions share one suffix; only the facing prefix tells them apart.
	/// </summary>
	Dictionary<PetAnimation, string> AnimationNames = new Dictionary<PetAnimation, string>() {
		{ PetAnimation.Idle, "Idle" },
		{ PetAnimation.WalkingForward, "Walking" },
		{ PetAnimation.WalkingBackward, "Walking" },
		{ PetAnimation.Mourning, "Hanging" },
	};

	PetsXML.Pets petsXML_;

	Vector2 designResolution_ = new Vector2(3000, 1600);

	public PetService() { }

	public override void Load(XmlDocument xmlData) {
		petsXML_ = PetsXML.Load(xmlData);
	}

	public override PetData GetPetData(int id, int position) {
		PetData data = new PetData();
		PetsXML.Pet pet;
		PetsXML.Position petPos;

		data.Position = position;
		
		// Ids at or past the pet count fall back to the first pet, while the position index is
		// used as given.
		if(id < petsXML_.pets.Length) {
			pet = petsXML_.pets[id];
			petPos = petsXML_.pets[id].PositionData.Positions[position];
		} else {
			pet = petsXML_.pets[0];
			petPos = petsXML_.pets[0].PositionData.Positions[position];
		}

		data.LWFName = pet.File;

		data.Positions.Add(ActorPositions.Home, WorldVectorFromDesignCoordinates(petPos.WalkForwardX, petPos.WalkForwardY));
		data.Positions.Add(ActorPositions.Town, WorldVectorFromDesignCoordinates(petPos.IdleX, petPos.IdleY));

		data.Animations[ActorAnimation.Idle] = new ActorAnimationData();
		data.Animations[ActorAnimation.Idle].Scale = new Vector2(petPos.IdleScaleX, petPos.IdleScaleY);
		data.Animations[ActorAnimation.Idle].FileName = pet.File + "/" + ForwardFaces[position] + AnimationNames[PetAnimation.Idle];

		data.Animations[ActorAnimation.WalkingForward] = new ActorAnimationData();
		data.Animations[ActorAnimation.WalkingForward].Scale = new Vector2(petPos.WalkForwardScaleX, petPos.WalkForwardScaleY);
		data.Animations[ActorAnimation.WalkingForward].FileName = pet.File + "/" + ForwardFaces[position] + AnimationNames[PetAnimation.WalkingForward];

		data.Animations[ActorAnimation.WalkingBackward] = new ActorAnimationData();
		data.Animations[ActorAnimation.WalkingBackward].Scale = new Vector2(petPos.WalkBackwardScaleX, petPos.WalkBackwardScaleY);
		data.Animations[ActorAnimation.WalkingBackward].FileName = pet.File + "/" + BackwardFaces[position] + AnimationNames[PetAnimation.WalkingBackward];

		// No facing prefix is used here, so a pet file "Cat" gives the path "Cat/Hanging".
		data.Animations[ActorAnimation.Execute] = new ActorAnimationData();
		data.Animations[ActorAnimation.Execute].Scale = new Vector2(petPos.HangingScaleX, petPos.HangingScaleY);
		data.Animations[ActorAnimation.Execute].FileName = pet.File + "/" + AnimationNames[PetAnimation.Mourning];

		return data;
	}

	/// <summary>
	/// Maps the 3000x1600 design canvas, which has a top-left origin with y pointing down, to
	/// centred, y-up world units at 100 pixels per unit: (1500, 800) becomes (0, 0) and (3000, 0)
	/// becomes (15, 8).
	/// </summary>
	Vector2 WorldVectorFromDesignCoordinates(float x, float y) {
		return new Vector2((x - designResolution_.x / 2) / 100, (designResolution_.y - y - designResolution_.y / 2) / 100);
	}

}
