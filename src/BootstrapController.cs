/*
 * On the first Update after each enable, sets the localization language from the device's system
 * language, then, if changeSceneOnUpdate is set, asks the RunSceneHelper on the same GameObject to
 * run its selected scene. OnEnable clears the flags, so each step runs once per enable rather than
 * once per frame.
 */
using UnityEngine;

[RequireComponent(typeof(RunSceneHelper))]
public class BootstrapController : MonoBehaviour
{
    [SerializeField]
    private bool changeSceneOnUpdate;

    private bool debugObjectsCreated;
    private bool sceneChanged;
    private bool environmentSetup;

	private RunSceneHelper RunSceneHelper
	{
		get
		{
            return GetComponent<RunSceneHelper>();
		}
	}

    #region Monobehaviours

    public void OnEnable()
    {
        debugObjectsCreated = false;
        sceneChanged = false;
        environmentSetup = false;
    }

    public void Update()
    {
        SetupEnvironment();
        UpdateScene();
    }

    #endregion

    private void UpdateScene()
    {
        if (changeSceneOnUpdate && !sceneChanged)
        {
            sceneChanged = true;
            RunSceneHelper.RunSelectedScene();
        }
    }

    private void SetupEnvironment()
    {
        if (environmentSetup)
        {
            return;
        }
        environmentSetup = true;

        SetupLanguageFromDevice();
    }

    public void SetupLanguageFromDevice()
    {
        string deviceLanguage = GetLanguage(Application.systemLanguage);
        // The language name plus the postfix from the binding must appear in the supported list
        // exactly as built; any other value falls back to English.
        if (!GameConstants.MainConstants.SupportedLanguages.Contains(deviceLanguage))
        {
            deviceLanguage = "English";
        }
        LocalizationUtilities.LocalizationLanguage = deviceLanguage;
    }

    private string GetLanguage(SystemLanguage language)
    {
        string languageString = language.ToString();
        string postfix = NativeToolkitBinding.GetLanguagePostfix(language);

        return languageString + postfix;
    }
}
