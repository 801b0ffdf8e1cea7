using Common.Web.Interfaces;

namespace Common.Web.Helpers
{
    public class GenOptionsLoader : IGenOptionsLoader
    {
    }
}
