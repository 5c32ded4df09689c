/// <summary>
/// Which of soundMainScript's sound groups a synced sound comes from; it travels as an int in
/// multiplayer messages (syncScript.SendSound / RecSound). No caller names a group yet.
/// </summary>
public enum soundenum
{
}
