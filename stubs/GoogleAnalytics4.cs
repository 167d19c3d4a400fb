// Stand-in for the analytics component (Jalnetro.Components.GoogleAnalytics4) and the maker's
// helper that holds its client (Talsatec.GA4Helper). It sends nothing: every event is dropped and
// the returned task is already complete.
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalnetro.Components.GoogleAnalytics4;

namespace Jalnetro.Components.GoogleAnalytics4
{
    public class GA4
    {
        public Task PostEvent(string name, string category, string label)
        {
            return PostEvent(name, category, label, null);
        }

        public Task PostEvent(string name, string category, string label, Dictionary<string, string> extraAttributes)
        {
            return Task.CompletedTask;
        }
    }
}

namespace Talsatec.GA4Helper
{
    public static class GoogleAnalytics4
    {
        public static GA4 GA4 { get; } = new GA4();
    }
}
