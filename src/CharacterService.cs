/*
 * Builds per-character render data from the character XML: world positions, animation clips, the
 * death sound and the death animation placement. Load keeps both the raw XmlDocument and its
 * deserialized CharactersXML model. GetCharacterData reads most values from the model, but fetches
 * death-animation values from the raw document by element names built from the chosen
 * DeathAnimation. Design-pixel coordinates pass through WorldVectorFromDesignCoordinates. Load
 * must run first, or every other method dereferences null.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class CharacterService : ICharacterService
{
    /// <summary>
    /// Raw document kept for the XPath and element-name lookups in GetCharacterData.
    /// </summary>
    XmlDocument xmlDoc_;
    CharactersXML.Characters charactersXML_;

    /// <summary>
    /// Facing prefix for each of 15 slot positions: position 0 gives Top, positions 3 and 4 give
    /// Right, position 7 gives Bottom. A position of 15 or more throws IndexOutOfRangeException.
    /// </summary>
    private string[] ForwardFaces = new string[] { "Top", "TopRight", "TopRight", "Right", "Right", "BottomRight", "BottomRight", "Bottom", "Bottom", "BottomRight", "BottomRight", "Right", "Right", "TopRight", "TopRight" };

    /// <summary>
    /// Same layout as ForwardFaces with Top and Bottom swapped, so position 0 walks back as Bottom
    /// and position 7 as Top.
    /// </summary>
    private string[] BackwardFaces = new string[] { "Bottom", "BottomRight", "BottomRight", "Right", "Right", "TopRight", "TopRight", "Top", "Top", "TopRight", "TopRight", "Right", "Right", "BottomRight", "BottomRight" };

    private Dictionary<ActorAnimation, string> AnimationNames = new Dictionary<ActorAnimation, string>
    {
        {ActorAnimation.Idle, "Idle"},
        {ActorAnimation.WalkingForward, "Walking"},
        {ActorAnimation.WalkingBackward, "Walking"}
    };

    /// <summary>
    /// Each value is both the clip name and the prefix of that death's SharedData elements. For
    /// example, Burning leads to BurningX, BurningY, BurningScaleX and BurningScaleY.
    /// </summary>
    private Dictionary<DeathAnimation, string> DeathNames = new Dictionary<DeathAnimation, string>
    {
        { DeathAnimation.Hanging, "Hanging" },
        { DeathAnimation.Burning, "Burning" },
        { DeathAnimation.Rock, "Rock" },
        { DeathAnimation.Lightning, "Lightning" },
        { DeathAnimation.Guillotine, "Guillotine" },
        { DeathAnimation.Pixel, "Pixel" },
        { DeathAnimation.Drowning, "Drowning" },
        { DeathAnimation.BlastOff, "BlastOff" },
    };

    /// <summary>
    /// Hanging and Burning have separate male and female paths; the other deaths share one path.
    /// </summary>
    private Dictionary<CharacterGender, Dictionary<DeathAnimation, string>> DeathAnimationSounds = new Dictionary<CharacterGender, Dictionary<DeathAnimation, string>>
    {
        {CharacterGender.Male, new Dictionary<DeathAnimation, string>
            {
                {DeathAnimation.Hanging, "Sound/Game/HangingSoundMale"},
                {DeathAnimation.Burning, "Sound/Game/BurningSoundMale"},
                {DeathAnimation.Rock, "Sound/Game/RockDeathSound"},
                {DeathAnimation.Lightning, "Sound/Game/LightningDeathSound"},
                {DeathAnimation.Guillotine, "Sound/Game/GuillotineDeathSound"},
                {DeathAnimation.Pixel, "Sound/Game/PixelDeathSound"},
                {DeathAnimation.Drowning, "Sound/Game/DrowningDeathSound"},
                {DeathAnimation.BlastOff, "Sound/Game/BlastOffDeathSound"}
            }
        },
        {CharacterGender.Female, new Dictionary<DeathAnimation, string>
            {
                {DeathAnimation.Hanging, "Sound/Game/HangingSoundFemale"},
                {DeathAnimation.Burning, "Sound/Game/BurningSoundFemale"},
                {DeathAnimation.Rock, "Sound/Game/RockDeathSound"},
                {DeathAnimation.Lightning, "Sound/Game/LightningDeathSound"},
                {DeathAnimation.Guillotine, "Sound/Game/GuillotineDeathSound"},
                {DeathAnimation.Pixel, "Sound/Game/PixelDeathSound"},
                {DeathAnimation.Drowning, "Sound/Game/DrowningDeathSound"},
                {DeathAnimation.BlastOff, "Sound/Game/BlastOffDeathSound"}
            }
        }
    };

    // design res was 3000 x 1600
    private Vector2 designResolution_ = new Vector2(3000, 1600);



	public override void Load(XmlDocument xmlData)
    {
        xmlDoc_ = xmlData;
        charactersXML_ = CharactersXML.Load(xmlData);
    }

    public override bool IsValidCharacter(int id)
    {
        // Accepts 0 up to the character count minus 1; with 4 characters, 0 to 3 pass and 4 fails.
        // This is an array index, while the raw lookup in GetCharacterData matches the id element,
        // so the two agree only when each id equals its position in the file.
        return (id >= 0 && id < charactersXML_.characters.Length);
    }

    public override string GetCharacterGenderStringTableKey(int id)
    {
        // Stays empty for any gender other than Male or Female.
        string key = string.Empty;

        // Builds a full CharacterData at position 0 with the Hanging death just to read Gender, so
        // an invalid id throws here too.
        switch (GetCharacterData(id).Gender)
        {
            case CharacterGender.Male:
                key = "GUI_HE";
                break;
            case CharacterGender.Female:
                key = "GUI_SHE";
                break;
            default:
                break;
        }

        return key;
    }

    public override CharacterData GetCharacterData(int id, int position = 0, DeathAnimation deathAnimation = DeathAnimation.Hanging)
    {


        CharacterData characterData = new CharacterData();
        characterData.Position = position;

        // id indexes the characters array and position indexes that character's Position records;
        // either one out of range throws IndexOutOfRangeException.
        CharactersXML.Character character = charactersXML_.characters[id];
        CharactersXML.SharedData sharedData = charactersXML_.characters[id].SharedData;
        CharactersXML.Position characterPosition = charactersXML_.characters[id].PositionData.Position[position];

        if (character.IsMale)
        {
            characterData.Gender = CharacterGender.Male;
        }
        else
        {
            characterData.Gender = CharacterGender.Female;
        }

        characterData.SpecialDeath = character.SpecialDeath;

        // The sound is chosen in order: a special-death character's own DeathSound first, then the
        // gender table entry for this death, and the gender's hanging sound only when that entry
        // is missing.
        if (characterData.SpecialDeath)
        {
	        characterData.DeathAnimationSound = character.DeathSound;
        }
        else if((DeathAnimationSounds.ContainsKey(characterData.Gender)) && (DeathAnimationSounds[characterData.Gender].ContainsKey(deathAnimation)))
        {
            characterData.DeathAnimationSound = DeathAnimationSounds[characterData.Gender][deathAnimation];
        }
        else
        {
            switch (characterData.Gender)
            {
                case CharacterGender.Male:
                    characterData.DeathAnimationSound = "Sound/Game/HangingSoundMale";
                    break;
                case CharacterGender.Female:
                    characterData.DeathAnimationSound = "Sound/Game/HangingSoundFemale";
                    break;
                default:
                    Debug.LogError("[CharacterService] Unknown Gender for death sound");
                    break;
            }
        }

        characterData.ExtraDeathAnimationTime = character.ExtraDeathAnimationTime;

        // The name plate uses the slot's NameX and NameY, not the per-death name coordinates in
        // SharedData.
        characterData.NamePlatePosition = WorldVectorFromDesignCoordinates(characterPosition.NameX, characterPosition.NameY);

        // Home comes from the walk-forward point, Town from the idle point, and Center from
        // TopIdle, which every slot shares. The cast from Vector2 to Vector3 sets z to 0.
        characterData.Positions.Add(ActorPositions.Home, (Vector3)WorldVectorFromDesignCoordinates(characterPosition.WalkForwardX, characterPosition.WalkForwardY));
        characterData.Positions.Add(ActorPositions.Town, (Vector3)WorldVectorFromDesignCoordinates(characterPosition.IdleX, characterPosition.IdleY));
        characterData.Positions.Add(ActorPositions.Center, (Vector3)WorldVectorFromDesignCoordinates(sharedData.TopIdleX, sharedData.TopIdleY));
        characterData.Positions.Add(ActorPositions.Dead, (Vector3)WorldVectorFromDesignCoordinates(characterPosition.DeadX, characterPosition.DeadY));

        characterData.Animations[ActorAnimation.Idle] = new ActorAnimationData();
        characterData.Animations[ActorAnimation.Idle].Scale = new Vector2(characterPosition.IdleScaleX, characterPosition.IdleScaleY);
        // At position 0 this gives File + "/TopIdle" and the name TopIdle, the same clip as
        // FrontIdle below.
        characterData.Animations[ActorAnimation.Idle].FileName = character.File + "/" + ForwardFaces[position] + AnimationNames[ActorAnimation.Idle];
        characterData.Animations[ActorAnimation.Idle].Name = ForwardFaces[position] + AnimationNames[ActorAnimation.Idle];
        characterData.Animations[ActorAnimation.Idle].Persistent = true;

        characterData.Animations[ActorAnimation.FrontIdle] = new ActorAnimationData();
        characterData.Animations[ActorAnimation.FrontIdle].Scale = new Vector2(characterPosition.IdleScaleX, characterPosition.IdleScaleY);
        characterData.Animations[ActorAnimation.FrontIdle].FileName = character.File + "/TopIdle";
        characterData.Animations[ActorAnimation.FrontIdle].Name = "TopIdle";
        characterData.Animations[ActorAnimation.FrontIdle].Persistent = true;

        characterData.Animations[ActorAnimation.WalkingForward] = new ActorAnimationData();
        characterData.Animations[ActorAnimation.WalkingForward].Scale = new Vector2(characterPosition.WalkForwardScaleX, characterPosition.WalkForwardScaleY);
        characterData.Animations[ActorAnimation.WalkingForward].FileName = character.File + "/" + ForwardFaces[position] + AnimationNames[ActorAnimation.WalkingForward];
        characterData.Animations[ActorAnimation.WalkingForward].Name = ForwardFaces[position] + AnimationNames[ActorAnimation.WalkingForward];
        characterData.Animations[ActorAnimation.WalkingForward].Persistent = true;

        //Setup for walking backwards
        characterData.Animations[ActorAnimation.WalkingBackward] = new ActorAnimationData();
        // Uses its own scale with the BackwardFaces prefix; position 1, for example, gives
        // BottomRightWalking.
        characterData.Animations[ActorAnimation.WalkingBackward].Scale = new Vector2(characterPosition.WalkBackwardScaleX, characterPosition.WalkBackwardScaleY);
        characterData.Animations[ActorAnimation.WalkingBackward].FileName = character.File + "/" + BackwardFaces[position] + AnimationNames[ActorAnimation.WalkingBackward];
        characterData.Animations[ActorAnimation.WalkingBackward].Name = BackwardFaces[position] + AnimationNames[ActorAnimation.WalkingBackward];
        characterData.Animations[ActorAnimation.WalkingBackward].Persistent = true;

        characterData.Animations[ActorAnimation.Dead] = new ActorAnimationData();
        characterData.Animations[ActorAnimation.Dead].Scale = new Vector2(characterPosition.DeadScaleX, characterPosition.DeadScaleY);
        characterData.Animations[ActorAnimation.Dead].FileName = character.File + "/Dead";
        // Dead is not marked Persistent, unlike the clips above it.
        characterData.Animations[ActorAnimation.Dead].Name = "Dead";

        // Matches the Character whose id element text equals id. If none matches, characterNode is
        // null and the lines below throw NullReferenceException.
        XmlNode characterNode = xmlDoc_.SelectSingleNode("/Characters/Character[id/text()='" + id.ToString() + "']");

        // Coordinates parse as integers in the current culture, so text like 120.5 throws
        // FormatException. A missing element gives a null node and a NullReferenceException.
        int deathAnimX = int.Parse(characterNode["SharedData"][DeathNames[deathAnimation] + "X"].InnerText);
        int deathAnimY = int.Parse(characterNode["SharedData"][DeathNames[deathAnimation] + "Y"].InnerText);
        Vector2 deathAnimPosition = WorldVectorFromDesignCoordinates(deathAnimX, deathAnimY);
        // Stored under Hanging whichever death is chosen, with z set to 1 instead of the 0 used
        // for the other positions.
        characterData.Positions.Add(ActorPositions.Hanging, new Vector3(deathAnimPosition.x, deathAnimPosition.y, 1));

        // Scales accept decimals and parse with the invariant culture, so 0.75 reads the same
        // under any device locale.
        float deathAnimScaleX = float.Parse(characterNode["SharedData"][DeathNames[deathAnimation] + "ScaleX"].InnerText, System.Globalization.CultureInfo.InvariantCulture);
        float deathAnimScaleY = float.Parse(characterNode["SharedData"][DeathNames[deathAnimation] + "ScaleY"].InnerText, System.Globalization.CultureInfo.InvariantCulture);
        characterData.Animations[ActorAnimation.Execute] = new ActorAnimationData();
        characterData.Animations[ActorAnimation.Execute].Scale = new Vector2(deathAnimScaleX, deathAnimScaleY);
        characterData.Animations[ActorAnimation.Execute].FileName = character.File + "/" + DeathNames[deathAnimation];
        characterData.Animations[ActorAnimation.Execute].Name = DeathNames[deathAnimation];
        characterData.Animations[ActorAnimation.Execute].Looping = false;

        // LoopTo changes only when the character lists Animations.
        if (character.Animations != null)
        {
            Dictionary<string, CharactersXML.Animation> characterAnimData = new Dictionary<string, CharactersXML.Animation>();

            foreach (CharactersXML.Animation anim in character.Animations)
            {
                // Add throws ArgumentException if two Animation entries share a name.
                characterAnimData.Add(anim.Name, anim);
            }

            foreach (KeyValuePair<ActorAnimation, ActorAnimationData> kvp in characterData.Animations)
            {
                // Matching is by clip Name, so at position 0 an entry named TopIdle sets LoopTo on
                // both Idle and FrontIdle.
                if (characterAnimData.ContainsKey(kvp.Value.Name))
                {
                    kvp.Value.LoopTo = characterAnimData[kvp.Value.Name].LoopTo;
                }
            }
        }
        return characterData;
    }

    public override CharacterData GetCharacterData(Player player)
    {
        // Uses the player's own slot and death choice instead of the defaults of the id overload.
        return GetCharacterData(player.CharacterId, player.Position, player.DeathAnimation);
    }

    /// <summary>
    /// Maps design pixels to world units at 100 pixels per unit, centred on the design area with y
    /// flipped: x' = (x - 1500) / 100 and y' = (800 - y) / 100. For example, (1500, 800) gives (0,
    /// 0) and (3000, 0) gives (15, 8).
    /// </summary>
    Vector2 WorldVectorFromDesignCoordinates(float x, float y)
    {
        return new Vector2((x - designResolution_.x / 2) / 100.0f, (designResolution_.y - y - designResolution_.y / 2) / 100.0f);
    }
}
