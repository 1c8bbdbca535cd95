/*
 * Holds a parsed comma-separated table as Cell objects and answers lookups on it. Parse fills
 * Grid, keyed by (column, line) coordinates, and groups the same cells into Rows by column index x
 * and into Lines by line index y; it must run before any query, since every query reads Grid.
 * Queries find cells by value, then walk down (y+1) or right (x+1) through the coordinate indexer,
 * either to collect neighbours or to cross a header cell's column with a label cell's line.
 * GetSubTable builds a second component over a rectangle that reuses the same Cell objects and
 * their original coordinates.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using System;

namespace CSVTool
{
    public class CSV : MonoBehaviour
    {
        /*
         * Для теста
         */
        public TextAsset csv;

        #region SaveDatas
        /*
         * В этом диком сокращение хранятся данные в Cell за место того чтобы хранить наборот только нужный ряд или линию
         * Я решил так как колличество Cell в таблице очень маленькое и быстрее выполняется поиск точных данных
         * Для иного подхода нужно хранить много данных в каждой копии сгенерированной таблице и требует времени для генерации,
         * но как я уже сказал поиск из Dictionary ЗНАЧИТЕЛЬНО быстрее
         */
        /// <summary>
        /// Словарь где храняться данные
        /// ключ это векторе2 по таблице х,у
        /// значением является Cell
        /// </summary>
        public Dictionary<Vector2, Cell> Grid;

        /// <summary>
        /// Помошь находить в строки данные
        /// из клячи х
        ///  в значение Лист Cell который хранит все данные в строке х
        /// </summary>
        public Dictionary<int, List<Cell>> Rows;

        /// <summary>
        /// Помошь находить в столбцы данные
        /// из клячи y
        ///  в значение Лист Cell который хранит все данные в линии y
        /// </summary>
        public Dictionary<int, List<Cell>> Lines;

        #endregion

        /// <summary>
        /// Raw string array from the last Parse, indexed [column, line], kept after its strings are
        /// copied into Cells.
        /// </summary>
        private string[,] grid;


        #region ContextMenu
        /// <summary>
        /// Scans every cell and returns the first whose Value equals Value exactly (ordinal,
        /// case-sensitive) in Grid's enumeration order, or null when none matches.
        /// </summary>
        [ContextMenu("Start")]
        public Cell FindFirst(string Value)
        {
            Cell cell = null;

            foreach (var c in Grid.Values)
            {
                if (c.Value == Value)
                {
                    cell = c;
                    break;
                }
            }

            return cell;
        }

        /**
         * Поиск всех сходств в в пределах таблице которой он вызывается
         */
        public List<Cell> FindAll(string Value)
        {
            // Callers such as GetRowsByName test the result for null rather than for an empty
            // list.
            List<Cell> cells = new List<Cell>();

            foreach (var c in Grid.Values)
            {
                if (c.Value == Value)
                {
                    cells.Add(c);
                }
            }

            /**
             * если ничего не получколесь возращаем null
             */
            if (cells.Count == 0)
            {
                return null;
            }

            return cells;
        }

        /// <summary>
        /// Builds one list per cell whose value equals NameOfRow; each list holds the cells below
        /// that match, not the matching cell itself. The result is null when the name is absent.
        /// </summary>
        public List<List<Cell>> GetRowsByName(string NameOfRow, bool FindToEnd = true)
        {
            List<List<Cell>> result = new List<List<Cell>>();

            var cells = FindAll(NameOfRow);

            if (cells == null) return null;

            foreach (var cell in cells)
            {
                result.Add(GetRowByCell(cell, FindToEnd));
            }

            return result;
        }

        /// <summary>
        /// Collects the cells below StartCell in its column, excluding StartCell.
        /// </summary>
        public List<Cell> GetRowByCell(Cell StartCell, bool FindToEnd = true)
        {
            List<Cell> Datas = new List<Cell>();

            // Re-reads the start cell from this table by coordinate, so a Cell taken from another
            // CSV that shares coordinates, such as the parent of a sub-table, resolves to this
            // table's entry.
            StartCell = this[StartCell.coordinate];

            // The walk stops when the indexer finds no cell at the next coordinate. Example: start
            // (2,0) with (2,1)="5", (2,2)="", (2,3)="7" and nothing at (2,4): FindToEnd true
            // yields three cells, while false stops at the empty one and yields only (2,1).
            for (Cell cell = GetDownCell(StartCell); cell != null; cell = GetDownCell(cell))
            {
                if (!FindToEnd && string.IsNullOrEmpty(cell.Value))
                    break;

                Datas.Add(cell);
            }

            return Datas;
        }
        
        /// <summary>
        /// Returns the neighbour directly below, or null past the last line.
        /// </summary>
        private Cell GetDownCell(Cell cell)
        {
            Vector2 coordinate = cell.coordinate;
            coordinate.y = coordinate.y + 1;

            return this[coordinate];
        }

        /// <summary>
        /// Works like GetRowsByName, but each list runs rightward along the matching cell's line.
        /// </summary>
        public List<List<Cell>> GetLinesByName(string NameOfLine, bool FindToEnd = true)
        {
            List<List<Cell>> result = new List<List<Cell>>();

            var cells = FindAll(NameOfLine);

            if (cells == null) return null;

            foreach (var cell in cells)
            {
                result.Add(GetLineByCell(cell, FindToEnd));
            }

            return result;
        }

        /// <summary>
        /// Unlike GetRowByCell, StartCell is used as given rather than re-read from this table; the
        /// walk moves right (x+1), and FindToEnd behaves the same way.
        /// </summary>
        public List<Cell> GetLineByCell(Cell StartCell, bool FindToEnd = true)
        {
            List<Cell> Datas = new List<Cell>();

            for (Cell cell = GetCellRight(StartCell); cell != null; cell = GetCellRight(cell))
            {
                if (!FindToEnd && string.IsNullOrEmpty(cell.Value))
                    break;

                Datas.Add(cell);
            }

            return Datas;
        }
        
        /// <summary>
        /// Returns the neighbour one column to the right, or null past the last column.
        /// </summary>
        public Cell GetCellRight(Cell cell)
        {
            Vector2 coordinate = cell.coordinate;
            coordinate.x = coordinate.x + 1;

            return this[coordinate];
        }


        /// <summary>
        /// Converts a spreadsheet-style address such as "B3" with AdressToCordinate, then looks it
        /// up like a coordinate.
        /// </summary>
        public Cell this[string Adress]
        {
            get
            {
                return this[AdressToCordinate(Adress)];
            }
        }

        /// <summary>
        /// Compares coordinates across all cells instead of indexing Grid, and returns null when no
        /// cell has that coordinate, so every step of the walks above costs a full scan.
        /// </summary>
        public Cell this[Vector2 coorinate]
        {
            get
            {
                Cell result = null;

                foreach (var v in Grid.Values)
                    if (v.coordinate.Equals(coorinate))
                    {
                        result = v;
                        break;
                    }

                return result;
            }

            set
            {

            }
        }
        #endregion

        #region Intersection
        /// <summary>
        /// Пересечение данных по запросу (ильтровка)
        /// </summary>
        public Cell Intersection(string CellRowName, string CelLLineName)
        {
            // Uses only the first match of each name. Example: "Speed" at (3,0) and "Cruiser" at
            // (0,5) give the cell at (3,5). The result is null when either name is missing or when
            // no cell below the row cell sits on that line.
            Cell result = null;

            Cell CellRow = FindFirst(CellRowName);

            Cell CellLine = FindFirst(CelLLineName);

            if (CellRow != null && CellLine != null)
            {
                result = Intersection(CellRow, CellLine);
            }

            return result;
        }

        /// <summary>
        /// Walks down CellInRow's whole column, empty cells included, and returns the first cell
        /// whose y equals CellInLine's y, so only lines strictly below CellInRow can match.
        /// </summary>
        public Cell Intersection(Cell CellInRow, Cell CellInLine)
        {
            Cell result = null;

            var CRows = GetRowByCell(CellInRow);

            if (CRows == null) return null;

            foreach (var cell in CRows)
            {
                if (cell.coordinate.y == CellInLine.coordinate.y)
                {
                    result = cell;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Gives the same result as Intersection(Cell, Cell), after logging each value in the
        /// walked column.
        /// </summary>
        public Cell IntersectionWhithRow(Cell CellInRow, Cell CellInLine)
        {
            Cell result = null;

            var CRows = GetRowByCell(CellInRow);

            Debug.Log(CRows);
            foreach (var cell in CRows)
            {
                Debug.Log(cell.Value);
            }

            if (CRows == null) return null;

            foreach (var cell in CRows)
            {
                if (cell.coordinate.y == CellInLine.coordinate.y)
                {
                    result = cell;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Фильтровка у которых совподения по запросу
        /// </summary>
        public List<Cell> Intersections(string CellRowName, string CelLLineName)
        {
            // Requires exactly one match on at least one side. A single row-name cell pairs with
            // every line-name match; failing that, a single line-name cell pairs with every
            // row-name match. The result stays null whenever the needed other side has no match,
            // and the error is logged only when neither side has exactly one match.
            List<Cell> result = null;

            List<Cell> CellRows = FindAll(CellRowName);
            List<Cell> CellLines = FindAll(CelLLineName);

            if (CellRows != null && CellRows.Count == 1)
            {
                if (CellLines != null)
                {
                    result = Intersection(CellRows[0], CellLines);
                }
            }
            else if (CellLines != null && CellLines.Count == 1)
            {
                if (CellRows != null)
                {
                    result = Intersection(CellRows, CellLines[0]);
                }
            }
            else
                Debug.LogError("Dublication Data, Please ...");

            return result;
        }

        /// <summary>
        /// Keeps only row cells in CellInLine's column x; for each, it adds the cell below it on
        /// CellInLine's line, which is null when none lies there, so the list may hold nulls.
        /// </summary>
        public List<Cell> Intersection(List<Cell> Row, Cell CellInLine)
        {
            List<Cell> result = new List<Cell>();

            foreach (var cellInRow in Row)
            {
                if (cellInRow.coordinate.x == CellInLine.coordinate.x)
                {
                    result.Add(Intersection(cellInRow, CellInLine));
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps only line cells that share CellInRow's column x. Each pairing goes through
        /// Intersection(Cell, Cell), so an entry is null unless that line cell lies below
        /// CellInRow.
        /// </summary>
        public List<Cell> Intersection(Cell CellInRow, List<Cell> Line)
        {
            List<Cell> result = new List<Cell>();

            foreach (var cellInLine in Line)
            {
                if (cellInLine.coordinate.x == CellInRow.coordinate.x)
                {
                    result.Add(Intersection(CellInRow, cellInLine));
                }
            }

            return result;
        }
        #endregion



        /// <summary>
        /// Linked cells in Rows
        /// </summary>
        private void AddCellToRow(int x, Cell cell)
        {
            // Creates the column's list on first use. Contains compares references because Cell
            // does not override Equals, so one Cell object is never listed twice, while distinct
            // cells with equal values are all kept.
            if (!Rows.ContainsKey(x))
            {
                Rows.Add(x, new List<Cell>());
            }

            if (!Rows[x].Contains(cell))
            {
                Rows[x].Add(cell);
            }
        }

        /// <summary>
        /// Less as AddCellToRow method
        /// </summary>
        private void AddCellToLine(int y, Cell cell)
        {
            // Follows the same rule, keyed by line index y.
            if (!Lines.ContainsKey(y))
            {
                Lines.Add(y, new List<Cell>());
            }

            if (!Lines[y].Contains(cell))
            {
                Lines[y].Add(cell);
            }
        }

        /// <summary>
        /// First start 
        /// </summary>
        /// <param name="text"></param>
        public void Parse(string text)
        {
            // SplitCsvGrid sizes the array one larger than the data in each dimension, so
            // GetUpperBound returns the real column and line counts and the strict loops below
            // visit exactly the data. Example: two lines of three fields give a [4,3] array with
            // bounds 3 and 2, and cells (0..2, 0..1).
            grid = CSVReader.SplitCsvGrid(text);
            // Bounds
            int x = grid.GetUpperBound(0);
            int y = grid.GetUpperBound(1);

            /** инициализация сохранителей данных*/
            Grid = new Dictionary<Vector2, Cell>();
            // Because all three collections are replaced, a second Parse drops every earlier cell.
            Rows = new Dictionary<int, List<Cell>>();
            Lines = new Dictionary<int, List<Cell>>();


            // Cells
            for (int i = 0; i < x; i++)
            {
                for (int j = 0; j < y; j++)
                {
                    Cell cell = new Cell();
                    // Short lines leave null entries in the array, and the Cell keeps that null as
                    // Value, which FindToEnd false treats like an empty string.
                    cell.Value = grid[i, j];

                    cell.coordinate = new Vector2(i, j);
                    // Each (i, j) occurs once, so Add never meets a repeated key here.
                    Grid.Add(cell.coordinate, cell);

                    AddCellToRow(i, cell);
                    AddCellToLine(j, cell);
                }
            }
        }

        /// <summary>
        /// A1 to Vector2
        /// </summary>
        private Vector2 AdressToCordinate(string Adress)
        {
            // Reads the letters as bijective base 26 with A = 0: for "AB12", A gives 0, then B
            // gives (0+1)*26 + 1 = 27, and the line is 12 - 1 = 11, so the result is (27, 11).
            // Only uppercase A–Z count; with no letters the column is 0, and with no digits
            // int.Parse throws.
            string letter = Regex.Match(Adress, "[A-Z]+").Value;

            int number = 0;
            for (int i = 0; i < letter.Length; i++)
            {
                if (i > 0)
                {
                    number = (number + 1) * 26; // добавляем длн первых букв
                }
                number = number + Convert.ToInt32(letter[i]) - 65; // игнорируем  y = 65
            }

            string line = Regex.Match(Adress, "[0-9]+").Value;
            // перевод в int с учетом того, что 0-й индекс - 1
            int y = int.Parse(line) - 1;

            return new Vector2(number, y);
        }

        /** Создат таблицу из существующей*/
        public CSV GetSubTable(string startAdress, string endAdress)
        {
            // Both corners are inclusive, so "B2" to "C4" covers x 1..2 and y 1..3.
            Vector2 start = AdressToCordinate(startAdress);
            Vector2 end = AdressToCordinate(endAdress);

            return GetSubTable(start, end);
        }

        /** Создат таблицу из существующей*/
        public CSV GetSubTable(Vector2 start, Vector2 end)
        {
            // Each call adds another CSV component to this same GameObject. The sub-table holds
            // the very same Cell instances with their parent coordinates, so addresses and walks
            // on it use parent positions and stop at the rectangle's edges.
            CSV csvSubTable = gameObject.AddComponent<CSV>();
            csvSubTable.Rows = new Dictionary<int, List<Cell>>();
            csvSubTable.Lines = new Dictionary<int, List<Cell>>();
            Debug.LogFormat("{0}:{1}", start, end);
            Dictionary<Vector2, Cell> grid = new Dictionary<Vector2, Cell>();

            foreach (var cell in Grid.Values)
            {
                if (start.x <= cell.coordinate.x && cell.coordinate.x <= end.x && start.y <= cell.coordinate.y && cell.coordinate.y <= end.y)
                {
                    grid.Add(cell.coordinate, cell);
                    csvSubTable.AddCellToRow((int)cell.coordinate.x, cell);
                    csvSubTable.AddCellToLine((int)cell.coordinate.y, cell);
                }
            }

            csvSubTable.Grid = grid;

            return csvSubTable;
        }

        /// <summary>
        /// Stores one table entry: the raw string Value plus its (column, line) coordinate. The
        /// typed properties parse Value on every read and write it back as text.
        /// </summary>
        [Serializable]
        public class Cell
        {
            /**
             * Значение в ячейках
             */
            public string Value;

            /**
             * Координаты в таблице
             */
            public Vector2 coordinate = Vector2.zero;
            /**
             * Адрес в таблице 
             */
            public string Adress = "A1";

            /**
             * Иницилизация класса
             */
            public Cell()
            {
                coordinate = Vector2.zero;
                Value = string.Empty;
            }


            /**
            * Adress in table
            */
            public string adress
            {
                // Inverts AdressToCordinate: x = 27 gives 'B' (27 % 26), then x = 27/26 - 1 = 0
                // gives 'A', then x = -1 stops, producing "AB"; y = 11 gives "12". Reading it also
                // overwrites the Adress field.
                get
                {
                    string letter = string.Empty;
                    for (int x = (int)coordinate.x; x >= 0; x = x / 26 - 1)
                    {
                        letter = Convert.ToChar(x % 26 + 65) + letter;
                    }
                    string number = (coordinate.y + 1).ToString();
                    Adress = letter + number;
                    return letter + number;
                }
            }

            public int AsInt
            {
                get
                {
                    // TryParse leaves 0 on failure, so empty or non-numeric text reads as 0.
                    int result = 0;

                    if(int.TryParse(Value, out result))
                    {
                        return result;
                    }

                    return result;
                }
                set
                {
                    Value = value.ToString();
                }
            }

            public float AsFloat
            {
                get
                {
                    // Parsing and the setter's ToString both follow the current culture, so
                    // whether Value uses a decimal comma or point depends on the device locale.
                    float result = 0;

                    if(float.TryParse(Value, out result))
                    {
                        return result;
                    }

                    return result;
                }
                set
                {
                    Value = value.ToString();
                }
            }

            public double AsDouble
            {
                get
                {
                    // Follows the same rules as AsFloat: 0 on failure and a culture-dependent
                    // format.
                    double result = 0;

                    if(double.TryParse(Value, out result))
                    {
                        return result;
                    }

                    return result;
                }
                set
                {
                    Value = value.ToString();
                }
            }

            public bool AsBool
            {
                get
                {
                    // bool.TryParse accepts True/False in any letter case; otherwise an integer 1
                    // gives true, and every other integer or text gives false.
                    bool result = false;
                    int nonBool = -1;
                    //если хранится в виде "True" или "False"
                    if (bool.TryParse(Value, out result))
                        return result;

                    //если хранится в виде "0" или "1"
                    if (int.TryParse(Value, out nonBool))
                    {
                        //Если это 1, то это true, все остальное false
                        if (nonBool >= 0)
                            result = nonBool == 1;
                    }

                    return result;
                }
                set
                {
                    //Перегоняем из любого bool хранение в строку
                    //то есть допустипо что Value раньше был "0" или же "1"
                    //Но если мы устновили в Value = true; то Value становиться = "True"
                    Value = value.ToString();
                }
            }

            /// <summary>
            /// Enum.Parse matches member names case-sensitively, also accepts numeric strings, and
            /// throws when Value matches nothing, including for an empty cell.
            /// </summary>
            public T GetAsEnum<T>()
            {
                //Не прямой метод тут прочитать строку и перегнац ее в ENUM
                //Но если ты потом почитаешь как работает Parse то думаю вопросов не будет
                T result = (T)Enum.Parse(typeof(T), Value);

                return result;
            }


            /// <summary>
            /// Debug print
            /// </summary>
            /// <returns>return cordinate to string and string</returns>
            public override string ToString()
            {
                // Reading adress here also refreshes the Adress field.
                return string.Format("[{0}]={1} {2}",coordinate, adress, string.IsNullOrEmpty(Value) ? "Null" : Value);
            }
        }
    }
}
