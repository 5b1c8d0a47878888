// The tutorial scene, built when the game loads it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    private static void RegisterTutorial()
    {
        SceneManager.RegisterScene(GameConstants.MainConstants.TutorialSceneName, Tutorial);
    }

    // The coordinator on the root, the hint controller with its steps and its forward button (under
    // the hint's root) and the phone model on children. Each step: balloon key, tilt axis the model
    // follows, animator trigger.
    private static void Tutorial()
    {
        GameObject root = Build("Tutorial", null, typeof(TutorialUICoordinator),
            typeof(GenericTutorialHintController), typeof(TutorialQuadController));
        TutorialQuadController quad = root.GetComponentsInChildren<TutorialQuadController>(true)[0];
        Set(quad, "meshes", new List<MeshRenderer> { Child(quad.gameObject, typeof(MeshRenderer)).GetComponent<MeshRenderer>() });

        // TutorialStep is internal to the game: the scene's list is made as the serializer made it.
        Type stepType = typeof(GenericTutorialHintController).Assembly.GetType("TutorialStep");
        IList steps = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(stepType));
        steps.Add(Step(stepType, root, "TutorialWelcome", Vector3.zero, null));
        steps.Add(Step(stepType, root, "TutorialPitch", new Vector3(0, 1, 0), "Pitch"));
        steps.Add(Step(stepType, root, "TutorialRoll", new Vector3(1, 0, 0), "Roll"));
        GenericTutorialHintController hints = root.GetComponentsInChildren<GenericTutorialHintController>(true)[0];
        Set(hints, "tutorialSteps", steps);
        Set(hints, "playLocalizationKey", "TutorialPlay");

        // One analytics event on enable and one a forward press: the steps' presses plus the finishing one.
        TutorialUICoordinator coordinator = root.GetComponent<TutorialUICoordinator>();
        Set(coordinator, "tutorialQuadRoot", quad.gameObject);
        Set(coordinator, "analyticsTutorialEventSets", new List<AnalyticsMinorTutorialEventSet> { AnalyticsMinorTutorialEventSet.Opened,
            AnalyticsMinorTutorialEventSet.Welcome, AnalyticsMinorTutorialEventSet.Pitch, AnalyticsMinorTutorialEventSet.Roll, AnalyticsMinorTutorialEventSet.Play });
        Activate(root);
        Button(Field(hints, "uiRoot"), hints, "OnButtonForwardPressed");
    }

    // A step that shows one blank object of its own.
    private static object Step(Type stepType, GameObject root, string key, Vector3 axis, string trigger)
    {
        object step = Activator.CreateInstance(stepType);
        GameObject shown = new GameObject(key);
        shown.SetActive(false);
        shown.transform.SetParent(root.transform, false);
        Set(step, "balloonTextKey", key);
        Set(step, "stepObjects", new List<GameObject> { shown });
        Set(step, "activeAxis", axis);
        Set(step, "clipFlagName", trigger);
        return step;
    }
}
