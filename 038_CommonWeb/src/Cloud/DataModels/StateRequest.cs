/*
 * Request body for saving an image state. CropInfo and StateInfo are untyped System.Text.Json
 * nodes, so any JSON shape passes through them, and DeletedAt stays null unless set.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Common.Web.Cloud.DataModels
{
    public class StateRequest
    {
        public int ImageOrientation { get; set; }
        public string Hash { get; set; }
        public int Original { get; set; }
        public JsonNode CropInfo { get; set; }
        public JsonNode StateInfo { get; set; }
        public List<string> ResourceIds { get; set; }

        //IMAGE_EXT_ID_KEY
        public string ExtId { get; set; }

        public string Version { get; set; }
        public long? DeletedAt { get; set; }
    }
}
