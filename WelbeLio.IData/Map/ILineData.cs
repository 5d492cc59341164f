/*
 * Declares a map's line store: settable Lines and MapName, an async LineDataInit, and edits that
 * add or update from a LineDto or delete by line name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Core.Models;
using WelbeLio.Dto.Map;

namespace WelbeLio.IData.Map
{
    public interface ILineData
    {
        List<LineOrientation> Lines { get; set; }

        string MapName { get; set; }

        Task LineDataInit();

        void AddLine(LineDto lineDto);

        void DeleteLine(string lineName);

        void UpdateLine(LineDto lineDto);
    }
}
