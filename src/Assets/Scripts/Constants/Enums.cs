public enum GameMode
{
    Career,
    SingleRide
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
    Empty,
    Both,
    Renderer,
    Collider
}
