using UnityEngine;

/// <summary>
/// CMDebug with fatty bird config.
/// </summary>
public class FBDebug : CMDebug {
    /// <summary>
    /// The new modifier hides the base field and does not override it, so code in CMDebug reads its
    /// own flag.
    /// </summary>
    protected new static bool isLogEnabled = true;
}
