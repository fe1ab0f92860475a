using UnityEngine;

/// <summary>
/// Editor-facing options for placing objects on the grid.
/// </summary>
[System.Serializable]
public class Preferences : ScriptableObject {

    // Reference to the settings
    public GameSettings gameSettings;

    // Use the 'new' unity 2D toolkit
    public bool Enable2DMode = false;
    // Should visible coordinates be added when clicking on the grid?
    public bool AddCoordinates = false;
    public bool ShowPreferences = true;
    public bool ShowHelpInfo = true;
    public bool ShowNodeGizmos = true;
    public bool ShowGridGizmos = true;
    // Should new objects be rotated to align to hte surface normal?
    public bool AutoRotateObject = true;
    public float EnemyUnitElevation = 0f;
    public float TowerElevation = 0f;
    public float ObjectElevation = 0f;
    /// <summary>
    /// A small offset above zero keeps nodes just above the surface instead of level with it.
    /// </summary>
    public float NodeElevation = 0.001f;

}
