/// <summary>
/// Object tags named in code.
/// </summary>
public enum Tag
{
    playerShuriken
}
