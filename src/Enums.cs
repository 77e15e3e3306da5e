/// <summary>
/// Shared enumerations for input actions, sound clips, settings, audio channels, dummies,
/// waypoints, drawing tools, level regions and causes of death.
/// </summary>
public enum InputType
{
    Horizontal,
    Vertical,
    Accept,
    Pause,
    Escape,
    Cancel,
    Jump,
    Edit
}

public enum SoundClipName
{
    WORLD_BG,
    PLAYER_SHOOT,
    MAIN_MENU
}

public enum SettingType
{
    SUBTITLES,
    FULLSCREEN,
    RESOLUTION,
    QUALITY,
    BRIGHTNESS
}

public enum AudioType
{
    Background,
    SFX,
    Story,
    StoryExtra,
    Master
}

public enum DummyType
{
    BlackDummy,
    BlueDummy,
    RedDummy,
    PlayerDummy
}

public enum WaypointType
{
    WAYPOINT_NORMAL,
    WAYPOINT_START,
    WAYPOINT_END
}

/// <summary>
/// This is the only enum here that carries the Serializable attribute.
/// </summary>
[System.Serializable]
public enum ToolType
{
    PENCIL,
    ERASER
}

public enum Region
{
    Labaratorium,
    Nature,
    NatureHalfway,
    MountainStart,
    MountainHalfway,
    MountainTop,
    MountainEnd,
    MountainDown,
    End
}

/// <summary>
/// Each value names one way a run can end; RESTART sits alongside the physical causes.
/// </summary>
public enum DeathType
{
    SPEED,
    CLIFF,
    OBSTACLE,
    ROCK,
    DROWNED,
    NUCLEAR_WASTE,
    TREE,
    WALL,
    TABLE,
    BARELL,
    MOUNTAIN,
    RESTART
}
