using System.Linq;
using UnityEngine;
using System.Text.RegularExpressions;

public class CSVReader
{
    /// <summary>
    /// Отладка выдающая заполнинность таблицы
    /// </summary>
    /// <param name="grid"></param>
    public static void DebugOutputGrid(string[,] grid)
    {
        string textOutput = string.Empty;
        // Stops before the last index, skipping the padding column and row that SplitCsvGrid adds.
        for (int y = 0; y < grid.GetUpperBound(1); y++)
        {
            for (int x = 0; x < grid.GetUpperBound(0); x++)
            {
                textOutput += grid[x, y];
                textOutput += "|";
            }
            textOutput += "\n";
        }
        Debug.Log(textOutput);
    }
    /// <summary>
    /// Создание массива из отпаршенной даты с приведением таблицы к квадратной форме
    /// </summary>
    public static string[,] SplitCsvGrid(string csvText)
    {
        // Split on '\n' only, so a quoted field cannot span lines, and an empty line still counts
        // toward the height.
        string[] lines = csvText.Split("\n"[0]);

        // определяем максимальное кол-во колонок
        int width = 0;
        for (int i = 0; i < lines.Length; i++)
        {
            string[] row = SplitCsvLine(lines[i]);
            width = Mathf.Max(width, row.Length);
        }

        //выделяем память под  грид
        string[,] outputGrid = new string[width + 1, lines.Length + 1];

        // переносим данные из линии в ячейку
        for (int y = 0; y < lines.Length; y++)
        {
            string[] row = SplitCsvLine(lines[y]);
            for (int x = 0; x < row.Length; x++)
            {
                outputGrid[x, y] = row[x];

                // Разбираемся с \" тоесть символом ковычек в таблице экслеь
                //тут просто убираем из ячейки "\" чтобы ячейка была как "текст в ячейки экселя"
                outputGrid[x, y] = outputGrid[x, y].Replace("\"\"", "\"");
            }
        }

        return outputGrid;
    }

    /// <summary>
    /// This creates a new string[] which contains 
    /// all the findings for the given expression on la
    /// </summary>
    public static string[] SplitCsvLine(string line)
    {
        // With ExplicitCapture the only capture group is x, so Groups[1] is the field without its
        // comma or surrounding quotes. Example: a,,"b ""c""" gives a, an empty field, and b ""c"".
        return (from Match m in Regex.Matches(line, @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)", RegexOptions.ExplicitCapture)
                select m.Groups[1].Value).ToArray();
    }

}
