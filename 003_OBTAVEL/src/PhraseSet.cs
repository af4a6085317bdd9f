/// <summary>
/// Pairs a phrase name with the delay that follows it; both fields are public and can be changed
/// after construction.
/// </summary>
public class PhraseSet
{
    public string phraseName;
    public float delayAfterPhrase;

    /// <summary>
    /// When the second argument is left out, the delay is 0.5.
    /// </summary>
    public PhraseSet(string phraseName, float delayAfterPhrase = 0.5f)
    {
        this.phraseName = phraseName;
        this.delayAfterPhrase = delayAfterPhrase;
    }
}
