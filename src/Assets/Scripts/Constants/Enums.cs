/// <summary>
/// Defines game modes, upgrade kinds, car types and the bounding options None, Both, Renderer and
/// Collider.
/// </summary>
public enum GameMode
{
    Career,
    SingleRide,
    Lap
}

public enum Upgrade
{
    Engine,
    Brakes,
    Tires
}

public enum CarType
{
    Jeep,
    Rover,
    Cruiser,
    Ford,
    Mitsubishi,
    Hummer,
    Offroader,
    Dodje
}

public enum TypeBounding
{
    None,
    Both,
    Renderer,
    Collider
}
