using UnityEngine;

/// <summary>
/// Marks the level selection screen's Canvas; the unlock-level popup finds it by this type and
/// hides that Canvas while the popup is shown.
/// </summary>
public class LevelSelectionMenuManager : MonoBehaviour
{
}
