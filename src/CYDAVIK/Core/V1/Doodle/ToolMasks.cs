/*
 * JSON payload holding the list read from the "mask_textures" key.
 */
namespace CYDAVIK.Core.V1.Doodle {

    using System.Collections.Generic;
    using CYDAVIK.WebServices.V1;
    using Newtonsoft.Json;

    public class ToolMasks : Payload {

        [JsonProperty("mask_textures")]
        public List<string> mask_textures = new List<string>();

    }
}
