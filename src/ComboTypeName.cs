/// <summary>
/// 统计 combo
/// </summary>
public enum ComboTypeName
{
    Good = 0,
    Great,       
    Excellent,   
    Amazing,     
    Unbelievable,
    Outstanding, 
}
