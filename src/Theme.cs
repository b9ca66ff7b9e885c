using UnityEngine;

/// <summary>
/// One playable character: an InventoryItem with its name key, store product and the rules of a hidden one.
/// </summary>
public class Theme : InventoryItem {

    public string title = string.Empty;
    public bool hidden;
    public string hiddenMenu = string.Empty;
    public string collect = string.Empty;
    public string hiddenMessage = string.Empty;
    public string storeKitID = string.Empty;

}
