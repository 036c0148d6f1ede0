/*
 * Bad-request reply for tag calls: the base reply plus an integer list and a data object.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Jetty_Mobile.Services.Tags
{
    class HttpBadTagRequestResponse : HttpBadRequestResponse
    {
        public List<int> additional_data { get; set; }
        public HttpBadRequestData data { get; set; }
    }

}
