/// <summary>
/// Holds two integer settings, defaulting to 100000 and 1000, each readable and writable.
/// </summary>
public class GlobeConfig
{
    int initCoin = 100000;
    int drawConsume = 1000;

    public int InitCoin { get => initCoin; set => initCoin = value; }
    public int DrawConsume { get => drawConsume; set => drawConsume = value; }
}
