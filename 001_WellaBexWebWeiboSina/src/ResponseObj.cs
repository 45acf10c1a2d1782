namespace WellaBex.Web.Weibo.Sina
{
    /// <summary>
    /// 响应对象: the body of what the API answered, an error answer's body included.
    /// </summary>
    public class ResponseObj
    {
        public string Text { get; internal set; }
    }
}
