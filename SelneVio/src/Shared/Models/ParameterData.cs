/*
 * Groups a section name with the list of parameters shown under that section.
 */
using System.Collections.Generic;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Parameters;

namespace SelneVio.Shared.Models
{
    public class ParameterData
    {
        public string SectionName { get; set; }
        public List<Parameter> Parameters { get; set; }
    }
}
