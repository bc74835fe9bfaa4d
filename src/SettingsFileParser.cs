/*
 * Turns text into a flat list of Line records, one per non-blank line, each holding its indent,
 * type, name and value. ParseLines feeds every source line to the Line constructor, which
 * classifies it. A bad line stops the parse with null. Block nesting is not built here; callers
 * read it from each line's indentLength.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Parses the "Type name = value" lines that the progress, settings and prefab data files hold.
/// </summary>
public static class SettingsFileParser {
    /// <summary>
    /// The constructor decides lineType. It stays Invalid on every path that logs an error and
    /// returns early.
    /// </summary>
    public class Line {
        public string sourceLine;
        public LineType lineType = LineType.Invalid;
        public int indentLength;
        public string type;
        public string name;
        public string value;

        public enum LineType {
            Empty, Assignment, BlockStart, Invalid
        }

        public Line(string sourceLine) {
            this.sourceLine = sourceLine;

            // Trailing whitespace is cut first, so a line of only spaces counts as Empty and a
            // colon followed by spaces still ends the line.
            string line = sourceLine.TrimEnd();
            if (line.Length == 0) {
                lineType = LineType.Empty;
                return;
            }

            // extract indent length
            indentLength = 0;
            for (int i = 0; i < line.Length; ++i) {
                if (line[i] == ' ') indentLength += 1;
                else break;
            }

            // Only leading spaces count toward the indent, and it must be a multiple of four: "
            // x" with six spaces is rejected.
            if (indentLength % 4 != 0) {
                UnityEngine.Debug.LogError("Invalid indentation: " + sourceLine);
                return;
            }

            line = line.Substring(indentLength);
            // "    Block main:" gives indent 4, type "Block" and name "main". The split is at the
            // first space, so the name may itself contain spaces.
            if (line[line.Length - 1] == ':') {
                // block start
                lineType = LineType.BlockStart;

                line = line.Substring(0, line.Length - 1);
                int split = line.IndexOf(' ');
                if (split != -1) {
                    type = line.Substring(0, split).Trim();
                    name = line.Substring(split + 1).Trim();
                } else {
                    UnityEngine.Debug.LogError("Invalid block start: " + sourceLine);
                    return;
                }
            } else {
                // assignment start
                string[] splitAssignment = line.Split('=');
                if (splitAssignment.Length == 2) {
                    value = splitAssignment[1].Trim();

                    string[] splitDeclarationName = splitAssignment[0].Trim().Split(' ');
                    if (splitDeclarationName.Length == 2) {
                        lineType = LineType.Assignment;

                        type = splitDeclarationName[0].Trim();
                        name = splitDeclarationName[1].Trim();
                    } else {
                        UnityEngine.Debug.LogError("Invalid assignment: " + sourceLine);
                        return;
                    }
                } else {
                    UnityEngine.Debug.LogError("Invalid assignment: " + sourceLine);
                    return;
                }
            }

            if (lineType == LineType.Invalid) {
                UnityEngine.Debug.LogError("Syntax error: " + sourceLine);
            }
        }
    }

    /// <summary>
    /// Returns the non-empty lines of the text, or null when a line is invalid.
    /// </summary>
    public static List<Line> ParseLines(string text) {
        StringReader stringReader = new StringReader(text);
        List<Line> lines = new List<Line>();

        // ReadLine splits on \n, \r\n or \r. Empty lines are skipped, and the first Invalid line
        // makes the whole parse return null.
        while (true) {
            string lineString = stringReader.ReadLine();
            if (lineString == null) break;

            Line line = new Line(lineString);
            if (line.lineType == Line.LineType.Empty) continue;
            else if (line.lineType == Line.LineType.Invalid) {
                return null;
            }

            lines.Add(line);
        }

        return lines;
    }
}
