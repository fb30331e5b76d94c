/*
 * Builds and animates the town scene for a running match. Once game services are ready, it
 * subscribes to server game events. When player customizations are available, it creates the
 * background plus one character, an optional pet and a house for each player. Each event handler
 * then moves those actors through day, night, trial and death transitions, taking durations from
 * the game mode's timing profile. Characters, Pets and Houses are parallel lists looked up by a
 * player's Position, and spawned taunt animations are tracked so the day, night and defense
 * transitions can destroy them.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

public class GameSceneWorldController : UIController
{
    public TMPro.TextMeshPro CharacterNameLabel;
    public CameraController CameraController;

    // In game objects to control
    protected BackgroundController BackgroundController;
    // Args
    protected GameState ActiveGameState;

    // List of objects to control
    protected List<GameCharacterController> Characters = new List<GameCharacterController>();
    protected List<HouseController> Houses = new List<HouseController>();
    protected List<PetController> Pets = new List<PetController>();

    protected float startingCameraSize_;

    /// <summary>
    /// Taunt objects spawned by HandleServerOnTauntActivated, kept until ClearActiveTaunts destroys
    /// them.
    /// </summary>
    protected List<GameObject> activeTaunts_ = new List<GameObject>();
    /// <summary>
    /// Sort order per seat for taunts in the CharHousePet layer. Seat 0 gets 161 while its house
    /// draws at 150 at night and 151 by day, so that taunt draws above both. The values mirror
    /// around seats 7 and 8, which share 841.
    /// </summary>
    protected int[] TauntSorting = new int[] { 161, 261, 361, 461, 541, 641, 741, 841, 841,
        741, 641, 541, 461, 361, 261 };
    private IEnumerator Start()
    {
        // Services must be ready before any GameService event or ActiveGameState is touched.
        yield return new WaitForServiceInitialization();

        GlobalServiceLocator.GameService.OnPlayerDied += HandleServerOnPlayerDied;
        GlobalServiceLocator.GameService.OnPlayerLynched += HandleServerOnPlayerLynched;
        GlobalServiceLocator.GameService.OnFirstDayTransition += HandleServerOnFirstDayTrainsition;
        GlobalServiceLocator.GameService.OnDayTransition += HandleServerOnDayTransition;
        GlobalServiceLocator.GameService.OnNightTransition += HandleServerOnNightTransition;
        GlobalServiceLocator.GameService.OnDiscussion += HandleServerOnDiscussion;
        GlobalServiceLocator.GameService.OnDefenseTransition += HandleServerOnDefenseTransition;
        GlobalServiceLocator.GameService.OnGuilty += HandleServerOnGuilty;
        GlobalServiceLocator.GameService.OnInnocent += HandleServerOnInnocent;
        GlobalServiceLocator.GameService.OnPlayerAlive += HandleServerOnPlayerAlive;
        GlobalServiceLocator.GameService.OnTauntActivated += HandleServerOnTauntActivated;

        // Cached once; handlers read players, the timing profile and the trial seat from this
        // object.
        ActiveGameState = GlobalServiceLocator.GameService.ActiveGameState;

        startingCameraSize_ = Camera.main.orthographicSize;

        // Customizations may have arrived before this component started; in that case the scene is
        // built at once, otherwise it waits for the event.
        if (GlobalServiceLocator.GameService.CustomizationsReceived)
        {
            HandleServerOnCustomizationsReceived();
        }
        else
        {
            GlobalServiceLocator.GameService.OnCustomizationsReceived +=
                HandleServerOnCustomizationsReceived;
        }
    }

    private void HandleServerOnCustomizationsReceived()
    {
        BackgroundController = gameObject.AddComponent<BackgroundController>();
        // A negative background selection falls back to background 0.
        int backgroundId = GlobalServiceLocator.UserService.Selections.background;
        BackgroundData backgroundData = GlobalServiceLocator.BackgroundService.GetBackground(
            backgroundId >= 0 ? backgroundId : 0);
        BackgroundController.LoadBackground(backgroundData);

        foreach (var player in ActiveGameState.Players)
        {
            var characterObj = new GameObject("Char_" + player.Name);
            characterObj.transform.SetParent(transform);
            var characterController = characterObj.AddComponent<GameCharacterController>();
            characterController.NameLabel = CharacterNameLabel;
            // An unknown character id is replaced with 0 on the player record itself, so later
            // reads of player.CharacterId also see the fallback.
            if (!GlobalServiceLocator.CharacterService.IsValidCharacter(player.CharacterId))
            {
                player.CharacterId = 0;
            }
            var characterData = GlobalServiceLocator.CharacterService.GetCharacterData(
                player.CharacterId, player.Position, player.DeathAnimation);
            characterController.LoadActor(characterData);
            Characters.Add(characterController);

            if (player.PetId >= 0)
            {
                var petObject = new GameObject("Pet_" + player.Name);
                petObject.transform.SetParent(transform);
                var petController = petObject.AddComponent<PetController>();
                var petData = GlobalServiceLocator.PetService.GetPetData(player.PetId, player.Position);
                petController.LoadActor(petData);
                Pets.Add(petController);
            }
            else
            {
                // A null placeholder keeps Pets aligned with Characters and Houses; every handler
                // checks for null before using a pet.
                Pets.Add(null);
            }

            // The house look depends on both the player's house id and the background's HouseType.
            var houseData = GlobalServiceLocator.HouseService.GetHouseData(player.HouseId, player.Position,
                backgroundData.HouseType);
            var houseObject = new GameObject("House_" + player.Name);
            houseObject.transform.SetParent(transform);
            var houseController = houseObject.AddComponent<HouseController>();
            houseController.LoadHouse(houseData);
            houseObject.transform.localPosition = houseData.Location;
            Houses.Add(houseController);
        }

        // Requests data for each taunt's "Taunt" state up front, one call per taunt path.
        var tauntDataList = GlobalServiceLocator.TauntService.GetTauntData();
        foreach (var tauntData in tauntDataList)
        {
            GetLWFData(tauntData.Path + "/Taunt");
        }
    }

    private void HandleServerOnFirstDayTrainsition()
    {
        // Copies names by list index, relying on Characters following Players order.
        for (int i = 0; i < Characters.Count; i++)
        {
            Characters[i].Name = ActiveGameState.Players[i].Name;
        }

        int transitionTime = ActiveGameState.GameMode.TimingProfile["first_day_transition"];

        foreach (var player in ActiveGameState.Players)
        {
            // On the first day everyone walks out of their house, with no alive check.
            Characters[player.Position].DoAction(ActorAction.WalkFromHouse, transitionTime);
            if (Pets[player.Position] != null)
            {
                Pets[player.Position].DoAction(ActorAction.WalkFromHouse, transitionTime);
            }
        }
    }

    private void HandleServerOnDayTransition(int dayNumber)
    {
        // Taunts left over from the night are destroyed before the day starts.
        ClearActiveTaunts();
        int transitionTime = ActiveGameState.GameMode.TimingProfile["first_day_transition"];
        BackgroundController.TransitionToDay(transitionTime);

        foreach (var player in ActiveGameState.Players)
        {
            Houses[player.Position].TransitionToDay(transitionTime);

            // Living players walk out; dead players not tagged Burried show a corpse. Buried
            // players get neither.
            if (player.IsAlive)
            {
                Characters[player.Position].DoAction(ActorAction.WalkFromHouse, transitionTime);
                if (Pets[player.Position] != null)
                {
                    Pets[player.Position].DoAction(ActorAction.WalkFromHouse, transitionTime);
                }
            }
            else if (!player.Tags.IsSet(PlayerTag.Burried))
            {
                Characters[player.Position].DoAction(ActorAction.ShowCorpse, transitionTime);
            }
        }
    }

    private void HandleServerOnNightTransition(int nightNumber)
    {
        ClearActiveTaunts();
        // Stops following any character and eases the camera back to its default framing over one
        // second.
        CameraController.FollowCharacter = null;
        CameraController.ResetCameraFocus(1f);
        int transitionTime = ActiveGameState.GameMode.TimingProfile["night_transition"];
        BackgroundController.TransitionToNight(transitionTime);

        foreach (var player in ActiveGameState.Players)
        {
            Houses[player.Position].TransitionToNight(transitionTime);
            if (player.IsAlive)
            {
                Characters[player.Position].DoAction(ActorAction.WalkToHouse, transitionTime);

                if (Pets[player.Position] != null)
                {
                    Pets[player.Position].DoAction(ActorAction.WalkToHouse, transitionTime);
                }
            }
            else if (!player.Tags.IsSet(PlayerTag.Burried))
            {
                // A dead player not tagged Burried is hidden together with any pet, and the game
                // service is told to bury the corpse at that seat.
                Characters[player.Position].SetVisible(false);
                if (Pets[player.Position] != null)
                {
                    Pets[player.Position].SetVisible(false);
                }
                GlobalServiceLocator.GameService.BuryCorpse(player.Position);
            }
        }
    }

    private void HandleServerOnDiscussion()
    {
        // Names fade back in over one second when discussion opens.
        FadeNamesTo(1f, 1f);
        CameraController.ResetCameraFocus(1f);
    }

    private void HandleServerOnDefenseTransition()
    {
        ClearActiveTaunts();
        int transitionTime = ActiveGameState.GameMode.TimingProfile["defense_transition"];
        // The accused's name fades out over one second while the character walks to the center for
        // the defense.
        Characters[ActiveGameState.TrialPosition].FadeNameTo(0f, 1f);
        Characters[ActiveGameState.TrialPosition].DoAction(ActorAction.WalkToCenter, transitionTime);
    }

    private void HandleServerOnInnocent(int innocentVotes, int guiltyVotes)
    {
        int transitionTime = ActiveGameState.GameMode.TimingProfile["innocent"];
        CameraController.FollowCharacter = null;
        CameraController.ResetCameraFocus(1f);
        Characters[ActiveGameState.TrialPosition].FadeNameTo(1f, 1f);
        // The character walks back from the center only when TrialPosition names an existing seat;
        // -1 means nobody is on trial.
        if (ActiveGameState.TrialPosition != -1 && ActiveGameState.TrialPosition < Characters.Count)
        {
            Characters[ActiveGameState.TrialPosition].DoAction(
                ActorAction.WalkFromCenter, transitionTime);
        }
    }

    private void HandleServerOnGuilty(int innocentVotes, int guiltyVotes)
    {
        // Any non-default death animation removes the gallows from the background; the accused
        // then switches to its execute idle pose immediately.
        if (ActiveGameState.PlayerOnTrial.DeathAnimation != default(DeathAnimation))
        {
            BackgroundController.RemoveGallows();
        }
        Characters[ActiveGameState.TrialPosition].ExecuteIdle(0f);
    }

    private void HandleServerOnPlayerDied(PlayerDeathInfo info)
    {
        // Lynch deaths are animated by HandleServerOnPlayerLynched, so only other deaths get the
        // reveal sequence.
        if (!info.WasLynched)
        {
            StartCoroutine(RevealDeadCharacter(info));
        }
    }

    private void HandleServerOnPlayerLynched(Player player)
    {
        if (ActiveGameState.TrialPosition != -1 && ActiveGameState.TrialPosition < Characters.Count)
        {
            Characters[ActiveGameState.TrialPosition].DoAction(ActorAction.Execute, 0f);
        }
        // The pet joins the execution unless the death animation is Drowning.
        if (Pets[ActiveGameState.TrialPosition] != null &&
            ActiveGameState.PlayerOnTrial.DeathAnimation != DeathAnimation.Drowning)
        {
            Pets[ActiveGameState.TrialPosition].DoAction(ActorAction.Execute, 0f);
        }
    }

    private void HandleServerOnPlayerAlive(int position)
    {
    }

    public void HandleServerOnTauntActivated(int tauntId, int position)
    {
        // Defaults to the Day phase and the "Taunt" state; a dead taunter uses the Dead phase and
        // "Dead" state instead.
        TauntPhase phase = TauntPhase.Day;
        string state = "Taunt";

        if (!ActiveGameState.Players[position].IsAlive)
        {
            phase = TauntPhase.Dead;
            state = "Dead";
        }
        else
        {
            // If both phase checks are true, the night check runs last and wins; if neither is
            // true, Day is kept.
            if (ActiveGameState.IsInTauntableDayPhase())
            {
                phase = TauntPhase.Day;
            }
            if (ActiveGameState.IsInTauntableNightPhase())
            {
                phase = TauntPhase.Night;
            }
        }

        TauntData taunt = GlobalServiceLocator.TauntService.GetTauntData(tauntId);
        // Placement comes from the taunt's table for this phase and seat.
        TauntData.PositionInfo posInfo = taunt.Positions[phase][position];
        GameObject go = new GameObject(taunt.Path);
        go.transform.parent = gameObject.transform;
        go.transform.localPosition = posInfo.Position;
        // Scale values are stored in hundredths: a stored 100 becomes 1.0.
        go.transform.localScale = new Vector3(posInfo.Scale.x * .01f, posInfo.Scale.y * .01f, 1f);
        LWFLoader loader = go.AddComponent<LWFLoader>();
        loader.Load(taunt.Path + "/" + state, default(LWFObject.RendererType), false, true, true);
        loader.LWF.Visible = true;
        
        // Layer, looping and sort order are applied once the load promise resolves, so the taunt
        // plays once in the seat's slot.
        loader.GetPromise().Then(() =>
        {
            loader.LWF.sortingLayerName = "CharHousePet";
            loader.LWF.Looping = false;
            loader.LWF.sortingOrder = TauntSorting[position];
            loader.LWF.OnMovieFrame += (LWF.Movie obj) =>
            {
                // A RemoveCharacterFrame of 0 or less never hides the character. Otherwise the
                // character at that seat is hidden when playback reaches exactly that frame, for
                // example frame 30.
                if (taunt.RemoveCharacterFrame > 0)
                {
                    if (obj.currentFrame == taunt.RemoveCharacterFrame)
                    {
                        Characters[position].SetVisible(false);
                    }
                }
            };
        });

        // Tracked so the next day, night or defense transition destroys it.
        activeTaunts_.Add(go);
    } 

    public void ClearActiveTaunts()
    {
        // Destroys every tracked taunt object and empties the list, so a second call does nothing.
        foreach(var taunt in activeTaunts_)
        {
            Destroy(taunt);
        }
        activeTaunts_.Clear();
    }

    private IEnumerator RevealDeadCharacter(PlayerDeathInfo info)
    {
        // Camera input is locked for the whole reveal and given back at the end.
        CameraController.ManualControlEnabled = false;

        FadeNamesTo(0f, 2f);

        GameCharacterController character = Characters[info.Player.Position];
        // The body is moved to the actor's Dead position before the animation plays, so the camera
        // focuses on where the body lies.
        character.transform.position = character.ActorData.Positions[ActorPositions.Dead];
        character.PlayAnimation(ActorAnimation.Dead);

        CameraController.FocusCameraOn(character.transform.position, 2f, 4f);
               
        // The total wait is notice_who_died plus notice_role_reveal, plus notice_last_will only if
        // a will exists and notice_death_note only if a note exists. With 3 + 3 + 5, a will and no
        // note, the camera stays locked for 11 seconds.
        yield return new WaitForSeconds(ActiveGameState.GameMode.TimingProfile["notice_who_died"]);
        
        yield return new WaitForSeconds(ActiveGameState.GameMode.TimingProfile["notice_role_reveal"]);

        if (!string.IsNullOrEmpty(info.Player.LastWill))
        {
            yield return new WaitForSeconds(ActiveGameState.GameMode.TimingProfile["notice_last_will"]);
        }
        if (!string.IsNullOrEmpty(info.Player.DeathNote))
        {
            yield return new WaitForSeconds(ActiveGameState.GameMode.TimingProfile["notice_death_note"]);
        }

        CameraController.ManualControlEnabled = true;
    }

    private void FadeNamesTo(float alpha, float duration)
    {
        // Null entries are skipped.
        foreach (var character in Characters)
        {
            if (character != null)
            {
                character.FadeNameTo(alpha, duration);
            }
        }
    }

    void OnDestroy()
    {
        // Unsubscribes only while the game service still exists; the customization handler is
        // removed whether or not Start subscribed it.
        if (GlobalServiceLocator.GameService != null)
        {
            GlobalServiceLocator.GameService.OnCustomizationsReceived -= HandleServerOnCustomizationsReceived;
            GlobalServiceLocator.GameService.OnPlayerDied -= HandleServerOnPlayerDied;
            GlobalServiceLocator.GameService.OnPlayerLynched -= HandleServerOnPlayerLynched;
            GlobalServiceLocator.GameService.OnFirstDayTransition -= HandleServerOnFirstDayTrainsition;
            GlobalServiceLocator.GameService.OnDayTransition -= HandleServerOnDayTransition;
            GlobalServiceLocator.GameService.OnNightTransition -= HandleServerOnNightTransition;
            GlobalServiceLocator.GameService.OnDiscussion -= HandleServerOnDiscussion;
            GlobalServiceLocator.GameService.OnDefenseTransition -= HandleServerOnDefenseTransition;
            GlobalServiceLocator.GameService.OnGuilty -= HandleServerOnGuilty;
            GlobalServiceLocator.GameService.OnInnocent -= HandleServerOnInnocent;
            GlobalServiceLocator.GameService.OnPlayerAlive -= HandleServerOnPlayerAlive;
            GlobalServiceLocator.GameService.OnTauntActivated -= HandleServerOnTauntActivated;
        }

        // The texture cache is purged whether or not the game service exists.
        GlobalServiceLocator.AssetService.PurgeTextureCache();
    }
}
