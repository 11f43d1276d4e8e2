/*
 * Something QuitWatcher tells when the application quits.
 */
public interface IOnApplicationQuit
{
    void OnApplicationQuit();
}
