/// <summary>
/// Prop entry from PropData. Clone is a memberwise copy, and money and num keep 50 and 1 when
/// absent from the entry.
/// </summary>
public class PropConfig
{
   
    public int id;
    public string url;
    public string name;
    public string description;
    public string effect;
    public int PartType;
    public int PropType;
    public bool isplay;
    public bool isyes;
    public object Clone()
    {
        return this.MemberwiseClone();
    }

    public int money = 50;
    public int num = 1;
}
