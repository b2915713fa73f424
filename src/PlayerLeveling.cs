/*
 * Experience and levels: getXp adds experience and turns it into as many level-ups as it covers.
 * Each level-up raises max health, heals fully and raises both damage values on PlayerStats. The
 * cost starts at 10 and grows by 10 per level.
 */
using System.Transactions;
using UnityEngine;
using UnityEngine.UI;

public class PlayerLeveling : MonoBehaviour, ISaveable
{
    [SerializeField] private Text lvlText;
    public int currentExp;
    public int nextLevelExp;
    private int xpGrowth;
    public Slider slider;

    private PlayerStats playerStats;
    private PlayerHealth playerHealth;

    public void Init()
    {
        playerStats = GetComponent<PlayerStats>();
        playerHealth = GetComponent<PlayerHealth>();
        
        nextLevelExp = 10;
        xpGrowth = 10;
        slider.maxValue = nextLevelExp;
        slider.value = currentExp;
        lvlText.text = playerStats.level.ToString();
    }

    public void getXp(int enemyExp)
    {
        currentExp += enemyExp;
        slider.value = currentExp;
        // The loop handles several levels from one gain. Example: at 5 of 10, gaining 28 gives 33;
        // 33 - 10 = 23 with the next cost 20, then 23 - 20 = 3 with the next cost 30, so two
        // levels.
        while (currentExp >= nextLevelExp)
        {
            currentExp -= nextLevelExp;
            nextLevelExp += xpGrowth;
            UpdateStats();
        }
        slider.maxValue = nextLevelExp;
        slider.value = currentExp;
        lvlText.text = playerStats.level.ToString();
    }

    public void UpdateStats()
    {
        playerStats.maxHealth += 10;
        playerHealth.currentHealth = playerStats.maxHealth;
        playerHealth.slider.maxValue = playerStats.maxHealth;
        playerHealth.slider.value = playerStats.maxHealth;
        playerStats.meleeDamage += 5;
        playerStats.distanceDamage += 5;
        playerStats.level++;
    }

    #region Interface

    public object CaptureState()
    {
        return new SaveData()
        {
            currentExp = currentExp,
            nextLevelExp = nextLevelExp,
            xpGrowth = xpGrowth
        };
    }

    /// <summary>
    /// Uses playerStats for the level text, so Init must have run first; PlayerStats restores the
    /// level itself.
    /// </summary>
    public void RestoreState(object state)
    {
        var saveData = (SaveData)state;
        currentExp = saveData.currentExp;
        nextLevelExp = saveData.nextLevelExp;
        xpGrowth = saveData.xpGrowth;
        slider.maxValue = nextLevelExp;
        slider.value = currentExp;
        lvlText.text = playerStats.level.ToString();
    }

    [System.Serializable]
    private struct SaveData
    {
        public int currentExp;
        public int nextLevelExp;
        public int xpGrowth;
    }

    #endregion
}
