using System.Collections.Generic;

namespace Welvitia.Data
{
    /// <summary>
    /// StatusCode 200 means the customer was registered; otherwise ErrorList says why not.
    /// </summary>
    public class RegisterationResponse
    {
        public int StatusCode { get; set; }
        public List<string> ErrorList { get; set; }
    }
}
