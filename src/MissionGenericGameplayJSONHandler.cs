using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Utility;

/// <summary>
/// Loads the damage and weather configs that missions are built from, out of Resources/Mission/Damages
/// and Resources/Mission/Weathers. Each file is a JSON array of configs whose fields carry the names
/// of the config properties.
/// </summary>
public class MissionGenericGameplayJSONHandler
{
    private const string DamagesPath = "Mission/Damages";
    private const string WeathersPath = "Mission/Weathers";

    private List<DamageConfigs> damages;
    private bool damagesCreated = false;
    private List<WeatherConfigs> weathers;
    private bool weathersCreated = false;

    public List<DamageConfigs> Damages
    {
        get { return damages; }
    }

    public bool DamagesCreated
    {
        get { return damagesCreated; }
    }

    public List<WeatherConfigs> Weathers
    {
        get { return weathers; }
    }

    public bool WeathersCreated
    {
        get { return weathersCreated; }
    }

    public IEnumerator LoadDamages()
    {
        string json = Resources.Load<TextAsset>(DamagesPath).text;
        yield return null;
        damages = DecodeConfigs<DamageConfigs>(json);
        damagesCreated = true;
    }

    public IEnumerator LoadWeathers()
    {
        string json = Resources.Load<TextAsset>(WeathersPath).text;
        yield return null;
        weathers = DecodeConfigs<WeatherConfigs>(json);
        weathersCreated = true;
    }

    /// <summary>
    /// Reads a JSON array of configs. Each field sets the property of the same name: enums by name,
    /// colours as {"r","g","b","a"} in 0..1. A property with no field keeps its default.
    /// </summary>
    public static List<T> DecodeConfigs<T>(string json) where T : new()
    {
        List<T> configs = new List<T>();
        foreach (JSONObject configJson in new JSONObject(json).list)
        {
            T config = new T();
            foreach (PropertyInfo property in typeof(T).GetProperties())
            {
                JSONObject valueJson = configJson.GetField(property.Name);
                if (valueJson != null && property.CanWrite)
                {
                    property.SetValue(config, GetValue(property.PropertyType, valueJson), null);
                }
            }
            configs.Add(config);
        }
        return configs;
    }

    private static object GetValue(Type type, JSONObject valueJson)
    {
        if (type.IsEnum)
            return Enum.Parse(type, valueJson.str);
        if (type == typeof(int))
            return FunctionUtilities.JSONParseInt(valueJson);
        if (type == typeof(float))
            return valueJson.f;
        if (type == typeof(bool))
            return valueJson.b;
        if (type == typeof(Color))
            return new Color(valueJson.GetField("r").f, valueJson.GetField("g").f, valueJson.GetField("b").f, valueJson.GetField("a").f);
        return valueJson.str;
    }
}
