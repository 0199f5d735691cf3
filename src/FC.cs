using UnityEngine;

/// <summary>
/// Reaches the live settings (FCConfig) and input (FCInput) components from anywhere. Each is
/// found in the scene on first use, so FCConfig can already use FC.Config in its own Awake, and is
/// found again once the object it was on is gone.
/// </summary>
public static class FC
{
    static FCConfig config;
    static FCInput input;

    public static FCConfig Config
    {
        get
        {
            if (config == null)
                config = (FCConfig)Object.FindObjectOfType(typeof(FCConfig));
            return config;
        }
    }

    public static FCInput Input
    {
        get
        {
            if (input == null)
                input = (FCInput)Object.FindObjectOfType(typeof(FCInput));
            return input;
        }
    }
}
