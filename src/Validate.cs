/// <summary>
/// Результат проверки навыка
/// </summary>
public enum Validate
{
    Good,
    Normal,
    Fail
}
