namespace WellaBex.Web.Weibo.Sina
{
    /// <summary>
    /// 返回类型
    /// </summary>
    public enum ResponseType
    {
        Xml,
        Json
    }
}
