namespace Common.Web.DataModels
{
    /// <summary>
    /// The size a web page asks its window for, as the page sends it in JSON.
    /// </summary>
    public class CallbackSizeDataModel
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }
}
