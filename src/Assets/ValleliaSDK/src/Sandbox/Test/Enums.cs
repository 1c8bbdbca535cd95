public enum MenuState
{
	Levels,
	Garage,
    Upgrade
}
