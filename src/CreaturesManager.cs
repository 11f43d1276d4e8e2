/*
 * Owns the creatures the player has made and runs the database's load and save coroutines.
 */
public class CreaturesManager : SingletonBehavior<CreaturesManager>
{
}
