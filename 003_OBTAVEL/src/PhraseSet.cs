public class PhraseSet
{
    public string phraseName;
    public float delayAfterPhrase;

    public PhraseSet(string phraseName, float delayAfterPhrase)
    {
        this.phraseName = phraseName;
        this.delayAfterPhrase = delayAfterPhrase;
    }
}
