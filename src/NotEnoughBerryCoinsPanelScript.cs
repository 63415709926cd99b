using UnityEngine;

/// <summary>
/// Pop-up telling the player a purchase needs more berry coins.
/// </summary>
public class NotEnoughBerryCoinsPanelScript : MyUIPanelScript {
}
