using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class LWFActorController : UIController {
  public ActorAnimation DefaultAnimation;
  // holds lwf object
  public SalemLWF lwf;
  // holds ActorData associated with this actor
  public ActorData ActorData;
  // holds prefab object that is used to create the nameplate above the player's head
  // nameplate object
  public TextMeshPro NameLabel;

  
  // player name
  string name_;
  public string Name {
    get { return name_; }
    set {
      name_ = value;
      if (NameObject != null) {
        NameObject.SetText(name_);
      } else {
        CreateNameplate(name_);
      }
    }
  }

  // map of LWFLoaders that holds the actor object data
  protected Dictionary<ActorAnimation, LWFLoader> animationObjects = new Dictionary<ActorAnimation, LWFLoader>();

  // holds the currently running action coroutine
  protected Coroutine ActionCoroutine;

  // holds the actor animation that is currently playing
  protected ActorAnimation CurrentAnimation;

  // maps each action to the coroutine that performs it
  protected Dictionary<ActorAction, Func<float, IEnumerator>> actions = new Dictionary<ActorAction, Func<float,IEnumerator>>();

  // defines sorting layers for the sprites depending on location
  protected int[] Sorting;

  // generates nameplate for player's name
  protected TextMeshPro NameObject;

  // adds to dictionary of actions when the actor spawns in
  protected virtual void Awake() {
    actions.Add(ActorAction.WalkFromHouse, WalkFromHouse);
    actions.Add(ActorAction.WalkToHouse, WalkToHouse);
    actions.Add(ActorAction.WalkFromCenter, WalkFromCenter);
    actions.Add(ActorAction.WalkToCenter, WalkToCenter);
    actions.Add(ActorAction.Execute, Execute);
    actions.Add(ActorAction.ShowCorpse, ShowCorpse);
    actions.Add(ActorAction.ExecuteIdle, ExecuteIdle);
  }

  // loads actor from actorData
  public void LoadActor(ActorData actorData) {
    ActorData = actorData;

    // logic for clearing out all the objects when they are reused for another actor
    animationObjects.Clear();
    foreach (Transform cT in gameObject.transform) {
      Destroy(cT.gameObject);
    }

    foreach (var kvp in ActorData.Animations) {
      if (kvp.Value.Persistent) {
        // gets any animation that is persistent
        animationObjects.Add(kvp.Key, GetAnimation(kvp.Value));
      }
    }

    // says what actor the client is displaying
    if (!String.IsNullOrEmpty(actorData.Name)) {
      Name = actorData.Name;
    }

    // the positions in the view
    gameObject.transform.localPosition = actorData.Positions[ActorPositions.Home];
  }


  protected void CreateNameplate(string name) {
    // instantiates label prefab
    if (NameLabel != null) {
      // destroy the existing nameplate if it exists
      if (NameObject != null) {
        Destroy(NameObject);
      }

      // gets nameplate like literal copy
      NameObject = Instantiate(NameLabel);
      NameObject.SetText(name);
      NameObject.rectTransform.SetParent(transform, false);
      NameObject.gameObject.SetActive(false);

      var sorting = NameObject.gameObject.GetComponent<UnityEngine.Rendering.SortingGroup>();
      sorting.sortingOrder = Sorting[ActorData.Position];
    } else {
      Debug.LogWarning("Actor has name but no NameLabel Prefab assigned");
    }
  }

  // creates a loader for the given animation data
  protected LWFLoader GetAnimation(ActorAnimationData data, int? sortingOrder = null) {
    // A new object is gerenated in here then returned
    var animation = new GameObject(data.FileName);

    // set scale and position
    animation.transform.parent = gameObject.transform;
    animation.transform.localPosition = Vector3.zero;
    animation.transform.localScale = new Vector3(data.Scale.x * 0.01f, data.Scale.y * 0.01f, 1);

    var loader = animation.AddComponent<LWFLoader>();
    loader.Load(data.FileName, LWFObject.RendererType.List, false);
    loader.LWF.Visible = false;
    // logic to start and end the animation
    loader.GetPromise().Then(() => {
      loader.LWF.StartFrame = data.StartFrame;
      loader.LWF.EndFrame = data.EndFrame;
      loader.LWF.Looping = data.Looping;
      loader.LWF.LoopTo = data.LoopTo;
      loader.LWF.sortingLayerName = "CharHousePet";
      loader.LWF.sortingOrder = sortingOrder.HasValue ? sortingOrder.Value : Sorting[ActorData.Position];
    });
    return loader;
  }

  // method that plays any designated animation
  // called inside the walk to actions
  public void PlayAnimation(ActorAnimation anim) {
    CurrentAnimation = anim;
    // creates the animation if it does not exist yet
    if (!animationObjects.ContainsKey(anim)) {
      // based on the animation passed in
      if (anim == ActorAnimation.Execute) {
        animationObjects.Add(anim, GetAnimation(ActorData.Animations[anim], 10000));
      } else {
        animationObjects.Add(anim, GetAnimation(ActorData.Animations[anim]));
      }
    }
    var animationNames = new List<ActorAnimation>(animationObjects.Keys);
    // shows and plays only the requested animation
    foreach (var name in animationNames) {
      animationObjects[name].LWF.Visible = name == anim;
      if (animationObjects[name].LWF.Visible) {
        animationObjects[name].LWF.Play();
      }
      // removes non-persistent animations that are not playing
      if (name != anim && !ActorData.Animations[name].Persistent) {
        Destroy(animationObjects[name].gameObject);
        animationObjects.Remove(name);
      }
    }
  }

  // set the animation visible
  public void SetVisible(bool visible) {
    if (NameObject != null) {
      NameObject.gameObject.SetActive(visible);
    }
    foreach (var kvp in animationObjects) {
      kvp.Value.LWF.Visible = visible && kvp.Key == CurrentAnimation;
    }
  }

  // moves the actor between two positions over the given duration
  public IEnumerator MoveActor(Vector3 fromPosition, Vector3 toPosition, float duration) {
    // set the time, duration sent in from actiondata
    var totalTime = duration;
    var timeRemaining = duration;
    while (timeRemaining > 0) {
      // lerps the positions together based on duration
      var pos = Vector3.Lerp(fromPosition, toPosition, 1.0f-(timeRemaining/totalTime));
      gameObject.transform.localPosition = pos;
      yield return null;
      timeRemaining -= Time.deltaTime;
    }
    gameObject.transform.localPosition = toPosition;
  }

  // first called based on the animation type and where the actor is to be placed in game
  public void DoAction(ActorAction action, float duration) {
    SetVisible(true);
    // checks if the dictionary conatins the animation
    if (actions.ContainsKey(action)) {
      if (ActionCoroutine != null) {
        StopCoroutine(ActionCoroutine);
      }
      // starts the animation
      var method = actions[action];
      ActionCoroutine = StartCoroutine(method(duration));
    } else {
      Debug.LogErrorFormat("Attempting to run action '{0}', but action was not defined", action);
    }
  }


  // the walk methods below follow the same pattern
  protected IEnumerator WalkFromHouse(float duration) {
    // sets anim visible
    SetVisible(true);
    // plays walking animation
    PlayAnimation(ActorAnimation.WalkingForward);
    // gets the positions that the player is walking to and from and assigns them to variable to be used for walking workflow
    var fromPositon = ActorData.Positions[ActorPositions.Home];
    var toPosition = ActorData.Positions[ActorPositions.Town];
    yield return MoveActor(fromPositon, toPosition, duration);
    // plays idle animation
    PlayAnimation(ActorAnimation.Idle);
    ActionCoroutine = null;
  }

  protected IEnumerator WalkToHouse(float duration) {
    SetVisible(true);
    PlayAnimation(ActorAnimation.WalkingBackward);
    var fromPosition = ActorData.Positions[ActorPositions.Town];
    var toPosition = ActorData.Positions[ActorPositions.Home];
    yield return MoveActor(fromPosition, toPosition, duration);
    PlayAnimation(ActorAnimation.Idle);
    SetVisible(false);
    ActionCoroutine = null;
  }

  protected IEnumerator WalkToCenter(float duration) {
    SetVisible(true);
    PlayAnimation(ActorAnimation.WalkingForward);
    var fromPosition = ActorData.Positions[ActorPositions.Town];
    var toPosition = ActorData.Positions[ActorPositions.Center];
    yield return MoveActor(fromPosition, toPosition, duration);
    PlayAnimation(ActorAnimation.FrontIdle);
    ActionCoroutine = null;
  }

  protected IEnumerator WalkFromCenter(float duration) {
    PlayAnimation(ActorAnimation.WalkingBackward);
    var fromPosition = ActorData.Positions[ActorPositions.Center];
    var toPosition = ActorData.Positions[ActorPositions.Town];
    yield return MoveActor(fromPosition, toPosition, duration);
    PlayAnimation(ActorAnimation.Idle);
    ActionCoroutine = null;
  }

  public IEnumerator Execute(float duration) {
    PlayAnimation(ActorAnimation.Execute);
    StopMusic();
    // plays the death sound
    PlaySound(ActorData.DeathAnimationSound);
    yield return null;
  }

  public IEnumerator ExecuteIdle(float duration) {
    PlayAnimation(ActorAnimation.Execute);
    lwf.Stop();
    yield return null;
  }


  public IEnumerator ShowCorpse(float duration) {
    gameObject.transform.position = ActorData.Positions[ActorPositions.Dead];
    PlayAnimation(ActorAnimation.Dead);
    yield return null;
  }

  // idle animations
  public IEnumerable Idle(float duration = -1.0f) {
    gameObject.transform.position = ActorData.Positions[ActorPositions.Town];
    PlayAnimation(ActorAnimation.Idle);
    yield return null;
  }

  public void FadeNameTo(float value, float duration) {
    StartCoroutine(FadeTextTo(NameObject, duration, value));
  }

  // fades the text
  public IEnumerator FadeTextTo(TextMeshPro text, float duration, float to) {
    if (NameObject != null) {
      // checks if the is a name object aka player
      var startValue = NameObject.alpha;
      var progress = 0f;
      var durationRemaining = duration;
      while (progress < 1) {
        progress = 1.0f - (durationRemaining / duration);
        // changes the alpha value depending on visibility
        text.alpha = Mathf.Lerp(startValue, to, progress);
        yield return null;
        durationRemaining -= Time.deltaTime;
      }
    }
  }

  // fades a sprite to the given alpha
  public IEnumerator FadeSpriteTo(SpriteRenderer sprite, float alpha, float duration) {
    var totalTime = duration;
    var timeRemaining = duration;
    Color fromColor = sprite.color;
    Color toColor = sprite.color;
    toColor.a = alpha;
    while (timeRemaining > 0) {
      var color = Color.Lerp(fromColor, toColor, 1.0f-(timeRemaining/totalTime));
      sprite.color = color;
      yield return null;
      timeRemaining -= Time.deltaTime;
    }
    sprite.color = toColor;
  }
}
