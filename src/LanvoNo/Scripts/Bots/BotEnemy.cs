/// <summary>
/// Bot subclass that adds no members and keeps every default from Bot.
/// </summary>
public class BotEnemy : Bot
{

}
