namespace SoldaRex
{
    /// <summary>
    /// 响应状态码
    /// </summary>
    public enum StatusCodes
    {
        Ok = 200,
        Game_Table_Not_Found = 404,
        Game_Table_Finished = 410,
        /// <summary>
        /// 网络或数据错误（本地生成）
        /// </summary>
        Fail = 500,
    }
}
