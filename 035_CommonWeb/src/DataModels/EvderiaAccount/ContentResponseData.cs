namespace Common.Web.DataModels.EvderiaAccount
{
    /// <summary>
    /// The news server's answer: the page to show and its size; no page means no news.
    /// </summary>
    public class ContentResponseData
    {
        public string Link { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public bool IsEmpty => string.IsNullOrEmpty(Link);
    }
}
