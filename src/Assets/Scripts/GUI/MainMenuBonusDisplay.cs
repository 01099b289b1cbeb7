/*
 * Shows one wobbling bonus object per level bonus, giving the first Unlocked of them the unlocked
 * material and the rest the locked one; DisableDisplay hides every object in the array.
 */
using UnityEngine;

namespace Assets.Scripts.GUI
{
    public class MainMenuBonusDisplay : GameBaseBehaviour
    {
        public Material BonusLocked;
        public Material BonusUnlocked;
        public GameObject[] WoblingBonuses;

        public void DisableDisplay()
        {
            for (var index = 0; index < WoblingBonuses.Length; index++)
            {
                WoblingBonuses[index].SetActive(false);
            }
        }

        public void EnableDisplay(LevelBonusesState levelBonusesState)
        {
            for (var index = 0; index < levelBonusesState.Count; index++)
            {
                WoblingBonuses[index].SetActive(true);
                // Example: Count 3 and Unlocked 1 give index 0 the unlocked material and indices 1
                // and 2 the locked one. Count must not exceed WoblingBonuses.Length, or the
                // indexing throws.
                WoblingBonuses[index].GetComponentInChildren<SkinnedMeshRenderer>().material = index < levelBonusesState.Unlocked ? BonusUnlocked : BonusLocked;

            }
        }

    }
}
