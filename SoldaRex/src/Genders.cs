namespace SoldaRex
{
    /// <summary>
    /// 性别
    /// </summary>
    public enum Genders
    {
        Male = 1,
        Female = 2,
    }
}
