/*
 * Holds the lines of one map in memory as LineOrientation objects, keyed by line name.
 * LineDataInit takes the map name from the current-map repository, or the first name from the map
 * repository when that is blank. It then resets Lines and loads that map's line entities,
 * converting each through LineHelper. Add and update come in LineDto and LineEntity overloads:
 * adding a name already present updates the stored object instead, and a conversion that yields
 * null is dropped. GetLinesByFloor filters the list without changing it.
 */
using WelbeLio.Common.Attributes;
using WelbeLio.Common.Helpers;
using WelbeLio.Core.Helpers;
using WelbeLio.Core.Models;
using WelbeLio.Dto.Map;
using WelbeLio.Entity.Map;
using WelbeLio.IData.Map;
using WelbeLio.IRepository.Map;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WelbeLio.Data.Map
{
    [SingleInstance]
    public class LineData : ILineData
    {
        private readonly ILineRepository _lineRepository;
        private readonly IMapRepository _mapRepository;
        private readonly ICurrentMapRepository _currentMapRepository;

        /// <summary>
        /// Names stay unique when lines go through AddLine, since a repeated name updates the
        /// existing entry.
        /// </summary>
        public List<LineOrientation> Lines { get; set; } = new List<LineOrientation>();

        public LineData(ILineRepository lineRepository, ICurrentMapRepository currentMapRepository, IMapRepository mapRepository)
        {
            _currentMapRepository = currentMapRepository;
            _lineRepository = lineRepository;
            _mapRepository = mapRepository;
        }

        /// <summary>
        /// Set by LineDataInit to the map whose lines were loaded; it stays null or blank when
        /// neither repository supplies a name.
        /// </summary>
        public string MapName { get; set; }

        /// <summary>
        /// MapName and a fresh Lines list are assigned before loading, so calling this again
        /// replaces the previous map's lines instead of merging into them. Example: a blank current
        /// name and map names ["A","B"] load map "A".
        /// </summary>
        public async Task LineDataInit()
        {
            string currentMapName = await _currentMapRepository.GetCurrentMapName();
            if (string.IsNullOrWhiteSpace(currentMapName))
            {
                IEnumerable<string> mapNames = await _mapRepository.GetMapNamesAsync();
                // Guards against a null sequence as well as an empty one before taking the first
                // name.
                if (mapNames != null && mapNames.Count() > 0)
                {
                    currentMapName = mapNames.FirstOrDefault();
                }
            }
            MapName = currentMapName;
            Lines = new List<LineOrientation>();
            // currentMapName may still be null or blank here when no map exists, and it is passed
            // to the repository unchanged.
            IEnumerable<LineEntity> lineEntities = await _lineRepository.GetLinesAsync(currentMapName);
            BatchAddLine(lineEntities);
       }

        /// <summary>
        /// ToList builds a new list, so adding to or removing from the result leaves Lines
        /// unchanged.
        /// </summary>
        public List<LineOrientation> GetLinesByFloor(int floor)
        {
            List<LineOrientation> lines= Lines.Where(x=>x.Floor == floor).ToList();
            return lines;
        }

        /// <summary>
        /// LineDto.LineName is compared with LineOrientation.Name, and a null result from
        /// LineHelper means the line is not added.
        /// </summary>
        public void AddLine(LineDto lineDto)
        {
            bool has = Lines.Any(x => x.Name == lineDto.LineName);
            if (has)
            {
                UpdateLine(lineDto);
            }
            else
            {
                LineOrientation lineOrientation = LineHelper.ConvertToLineOrientation(lineDto);
                if (lineOrientation != null)
                {
                    Lines.Add(lineOrientation);
                }
            }
        }

        /// <summary>
        /// Same flow as the LineDto overload, matched on LineEntity.LineName.
        /// </summary>
        public void AddLine(LineEntity lineEntity)
        {
            bool has = Lines.Any(x => x.Name == lineEntity.LineName);
            if (has)
            {
                UpdateLine(lineEntity);
            }
            else
            {
                LineOrientation lineOrientation = LineHelper.ConvertToLineOrientation(lineEntity);
                if (lineOrientation != null)
                {
                    Lines.Add(lineOrientation);
                }
            }
        }

        public void BatchAddLine(IEnumerable<LineDto> lineDtos)
        {
            foreach (LineDto lineDto in lineDtos)
            {
                AddLine(lineDto);
            }
        }

        public void BatchAddLine(IEnumerable<LineEntity> lineEntities)
        {
            foreach (LineEntity lineEntity in lineEntities)
            {
                AddLine(lineEntity);
            }
        }

        /// <summary>
        /// Removes every line with this name, and an unknown name changes nothing.
        /// </summary>
        public void DeleteLine(string lineName)
        {
            Lines.RemoveAll(x => x.Name == lineName);
        }

        /// <summary>
        /// Only the first match is updated, and ReflectHelper receives no ignore list here, unlike
        /// the CarId exclusion in CarBaseConfig.
        /// </summary>
        public void UpdateLine(LineDto lineDto)
        {
            bool has = Lines.Any(x => x.Name == lineDto.LineName);
            if (has)
            {
                LineOrientation line = Lines.FirstOrDefault(x => x.Name == lineDto.LineName);
                ReflectHelper.UpdatePropertyVaule(line, lineDto);
            }
        }

        /// <summary>
        /// Same update as the LineDto overload, with the entity as the source of values.
        /// </summary>
        public void UpdateLine(LineEntity lineEntity)
        {
            bool has = Lines.Any(x => x.Name == lineEntity.LineName);
            if (has)
            {
                LineOrientation line = Lines.FirstOrDefault(x => x.Name == lineEntity.LineName);
                ReflectHelper.UpdatePropertyVaule(line, lineEntity);
            }
        }
    }
}
