/// <summary>
/// Reads one line from rawString at position and moves position past its line break, where \r\n
/// counts as a single break, so that repeated calls walk the text; empty lines are skipped, and a
/// negative or exhausted position gives null. For "a\r\n\nb": the first call returns "a" with
/// position 3, the second returns "b" with position 5, and the third returns null.
/// </summary>
public static class StringExtension {
    public static string ReadLine(this string rawString, ref int position) {
        if (position < 0) {
            return null;
        }

        int length = rawString.Length;
        int index = position;
        while (index < length) {
            char currentChar = rawString[index];
            if (currentChar == '\n' || currentChar == '\r') {
                if (index > position) {
                    string currentLine = rawString.Substring(position, index - position);
                    position = index + 1;
                    if (currentChar == '\r' && position < length && rawString[position] == '\n') {
                        position += 1;
                    }
                    return currentLine;
                } else {
                    index += 1;
                    position += 1;
                }
            } else {
                index += 1;
            }
        }

        if (index > position) {
            string lastLine = rawString.Substring(position, index - position);
            position = index;
            return lastLine;
        }

        return null;
    }
}
