namespace Common.Web.DataModels
{
    /// <summary>
    /// Supplies the object that a web page's script can call.
    /// </summary>
    public abstract class BaseCefJsObjectContainer
    {
        public abstract object GetCefJsObject();
    }
}
