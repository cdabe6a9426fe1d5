/// <summary>
/// Base of the achievement services' adapters: report progress and completion, show the achievements.
/// </summary>
public abstract class AchievementsAdapterBase
{
    public abstract string AdapterName { get; }

    public abstract void init();

    /// <summary>
    /// The adapter receives progress as a current amount and a target, not as a fraction.
    /// </summary>
    public abstract void update_achievement_progress(string id, float target_amount, float new_amount);

    public abstract void complete_achievement(string id, float target_amount);

    public abstract void show_achievements();
}
