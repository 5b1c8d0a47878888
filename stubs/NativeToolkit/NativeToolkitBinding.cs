// Stand-in for the native toolkit plug-in's static binding: no platform language postfix on this machine.
using UnityEngine;

public static class NativeToolkitBinding
{
    public static string GetLanguagePostfix(SystemLanguage language)
    {
        return "";
    }
}
