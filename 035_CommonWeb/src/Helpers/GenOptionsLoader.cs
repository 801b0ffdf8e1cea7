// Stand-in for the loader of the generative tools' options from the content server: this build
// reaches no server, and nothing in the program asks it anything.
using Common.Web.Interfaces;

namespace Common.Web.Helpers
{
    public class GenOptionsLoader : IGenOptionsLoader
    {
    }
}
