/// <summary>
/// Состояние выжившего. Порядок важен: код сравнивает состояния через &lt; и &gt;.
/// Incapacitated и Bled — другие имена для Сreepy и Helpless.
/// </summary>
public enum SurvivorState
{
    Disconnect,
    Healthy,
    Wounded,
    Сreepy,
    Helpless,
    Dead,
    Free,
    Incapacitated = Сreepy,
    Bled = Helpless
}
