/*
 * Runs the two-round flow. NextLevelParams holds static values that survive scene loads, Start
 * hands user control to the object with the stored tag, and LateUpdate ends the round once
 * LivingComponent has set chickenIsDead. A fox round leads to the credits, with the values reset
 * for a new chicken round; any other round leads to the fox transition scene, with control
 * switched to the fox.
 */
using System;
using UnityEngine;

public static class NextLevelParams {
   public static int chickenIsDead = 0;
   public static String playerControlsTag = "Chicken";
   public static float totalEnemies = System.Single.PositiveInfinity;
}

[Serializable]
public class LevelController : MonoBehaviour { private String playerControlsTag;
private OverheadCamera cameraComponent;
private SpawningComponent spawningComponent;
private GameObject player;

public virtual void Start()
{
    cameraComponent = (OverheadCamera)GameObject.FindGameObjectWithTag("MainCamera").GetComponent(typeof(OverheadCamera));
    spawningComponent = (SpawningComponent)GetComponent(typeof(SpawningComponent));
    playerControlsTag = NextLevelParams.playerControlsTag;
    LinkControlToObjectOfTag(playerControlsTag);
}

public virtual void LateUpdate()
{
if(LevelOver())
{
    if (playerControlsTag == "Fox")
        {
            NextLevelParams.playerControlsTag = "Chicken";
            NextLevelParams.chickenIsDead = 0;
            NextLevelParams.totalEnemies = Mathf.Infinity;
            Application.LoadLevel("CreditsScene");
        }
    else
    {
        NextLevelParams.playerControlsTag = "Fox";
        NextLevelParams.chickenIsDead = 0;
        NextLevelParams.totalEnemies = Mathf.Infinity;
        Application.LoadLevel("FoxTransition");
    }
}

// In a fox round, if the controlled object has been destroyed, control moves to another object
// with the same tag, if one exists.
if (!player && playerControlsTag == "Fox") 
{
    LinkControlToObjectOfTag(playerControlsTag);
}

}

public virtual bool LevelOver()
{
    return NextLevelParams.chickenIsDead != 0;
}

public virtual bool LinkControlToObjectOfTag(String desiredTag)
{
    GameObject foundPlayer = GameObject.FindGameObjectWithTag(desiredTag);
    if (foundPlayer)
    {
        AIFollowAttackComponent aiControl = (AIFollowAttackComponent)foundPlayer.GetComponent(typeof(AIFollowAttackComponent));
        if (aiControl)
        {
            // The AI component is removed, and PlatformInputController is added only if it is
            // absent, so the object is steered by user input instead of the AI.
            Destroy(aiControl);
        }
        PlatformInputController platformControl = (PlatformInputController)foundPlayer.GetComponent(typeof(PlatformInputController));
        if (!platformControl)
        {
            foundPlayer.AddComponent(typeof(PlatformInputController));
        }
       // cameraComponent comes from Start, so this needs an object tagged MainCamera that carries
       // an OverheadCamera.
       cameraComponent.target = foundPlayer.transform;
       Debug.Log(String.Format("Player now controlling {0}.", foundPlayer.GetInstanceID()));
       player = foundPlayer;
    }
    else
    {
        Debug.Log(String.Format("No object with tag {0} to link user control to.", desiredTag));
        player = null;
    }
    return player != null;
}
}
