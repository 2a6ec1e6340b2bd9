/*
 * Chapter entry from AreanData: a name, a difficulty and raw JSON items.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class AreanConfig
{
    
    public string name;
    public int difficulty;

    public List<JObject> Areanlist;
}
