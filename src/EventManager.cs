using UnityEngine;

/// <summary>
/// Static events for money, gems and shop item value changes.
/// </summary>
public class EventManager
{
    /// Gets called when the Money is updated
    public delegate void MoneyChange(int money);
    public static event MoneyChange OnMoneyChange;

    /// <summary>
    /// The null check avoids throwing when nobody is subscribed.
    /// </summary>
    public static void TrigOnMoneyChange(int value)
    {
        if(OnMoneyChange != null)
        {
            OnMoneyChange(value);
        }
    }

    /// Gets called when the Gems are updated
    public delegate void GemsChange(int gems);
    /// <summary>
    /// Uses the MoneyChange delegate, so gem handlers take the same int parameter.
    /// </summary>
    public static event MoneyChange OnGemsChange;

    public static void TrigOnGemsChange(int value)
    {
        if(OnGemsChange != null)
        {
            OnGemsChange(value);
        }
    }

    /// Gets called when the Items on Shop change
    public delegate void ItemsValueChange(int itemValue);
    public static event ItemsValueChange OnItemsValueChange;

    public static void TrigOnShopItemsValueChange(int value)
    {
        if(OnItemsValueChange != null)
        {
            OnItemsValueChange.Invoke(value);
        }
    }

    /// <summary>
    /// Only money subscribers are cleared; gem and shop item handlers stay attached.
    /// </summary>
    public static void Reset()
    {
        OnMoneyChange = null;
    }
}
