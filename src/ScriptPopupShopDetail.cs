using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Details of a shop package: its id and its price in stars, gold or hearts.
/// </summary>
public class ScriptPopupShopDetail : ScriptPopupOk
{
    public void InvenDetail_Init(GameObject _owner, JsonData _package, Dictionary<int, JsonData> _priceDb)
    {
        string price = string.Empty;
        foreach (string key in new[] { "buy_gem", "buy_gold", "buy_heart" })
            if (((IDictionary<string, JsonData>)_package).ContainsKey(key) && (int)_package[key] > 0)
                price = (int)_package[key] + " " + STM.I.Trans(key);
        init_ok(null, null, null, (string)_package["pid"], price);
    }
}
