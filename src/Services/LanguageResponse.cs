/*
 * Empty reply type; any JSON object reply deserializes to a blank instance.
 */
using Welvitia.Data;

namespace Welvitia.Services
{
    public class LanguageResponse
    {
        public LanguageResponse()
        {
        }
    }
}
