/*
 * Data shapes for an analytics event request: PostEventRequest carries a user, an event type, a
 * timestamp and an array of Parameter name/value pairs, each tagged with the .NET type name of its
 * source value.
 */
using System;

[Serializable]
public class Parameter
{
    public const string ScreenName = "screen_Name";
    public const string AdType = "ad_type";
    public const string TimeInLvl = "time_in_lvl";
    public const string ShopItemCategory = "shop_item_category";
    public const string ShopItemName = "shop_item_name";


    public string Name;

    public string Value;

    public string Type;

    public Parameter(string name, string value)
    {
        Name = name;
        Value = value;
        // Type becomes "System.String"; a null value throws here because GetType is called on it.
        Type = value.GetType().ToString();
    }

    public Parameter(string name, int value)
    {
        Name = name;
        Value = value.ToString();
        Type = value.GetType().ToString();
    }

    public Parameter(string name, long value)
    {
        Name = name;
        Value = value.ToString();
        Type = value.GetType().ToString();
    }

    public Parameter(string name, double value)
    {
        Name = name;
        // double.ToString() uses the current culture, so the decimal separator follows the device
        // locale.
        Value = value.ToString();
        Type = value.GetType().ToString();
    }


}

[Serializable]
public class PostEventRequest
{
    public string UserId;

    public string EventType;

    public long TimeStamp;

    public Parameter[] Parametrs;
}
