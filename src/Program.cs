/*
 * Bumps a numeric #define in a source file: the first argument names the file and the second names
 * the macro. A first pass finds the last line whose trimmed text starts with "#define " plus that
 * name, then parses the number after the name. A second pass rereads the whole file, puts in a
 * line with the number plus one, and writes the file back. Any exception ends the run silently in
 * the empty catch.
 */
using System;
using System.Text;
using System.IO;

namespace incBuild
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // With no arguments nothing happens; with only one, reading args[1] throws and the
                // catch ends the run.
                if (args.Length>0)
                {
                    string arg = args[0];
                    string findString=args[1];
                    int ilineIndex = 0;
                    int findLineIndex = 0;
                    string findLine="";
                    StreamReader sr=new StreamReader(arg, System.Text.Encoding.Default);
                    string line;
                    while ((line = sr.ReadLine())!=null)
                    {
                        if (line.Trim().IndexOf("#define " + findString) == 0)
                        {
                            // Stored 1-based and overwritten on each match, so the last matching
                            // line wins.
                            findLineIndex = ilineIndex + 1;
                            findLine = line;
                        }
                        ilineIndex++;
                    }
                    sr.Close();
                    // Takes everything after the first occurrence of the name: "#define BUILD 41"
                    // with BUILD gives start 8+5=13 and length 16-13=3, so " 41". If no line
                    // matched, findLine is empty and this call or the parse below throws.
                    string numStr = findLine.Substring(findLine.IndexOf(findString)+findString.Length,findLine.Length-findLine.IndexOf(findString) -findString.Length);
                    // ToInt32 reads values up to 2147483647; "41" becomes 42, while a trailing comment
                    // or a larger number throws.
                    int num = Convert.ToInt32(numStr.Trim());
                    num++;
                    // The rebuilt line drops any leading indentation or extra spacing the old line
                    // had.
                    string s = "#define " + findString + " " + num.ToString();
                    string inStr=s;
                    string fileName = arg;
                    bool isUp = true;
                    string srcStr = "";
                    Encoding fileEncoding = Encoding.Latin1;
                    string[] lineEnds = new string[] { "\r\n", "\n", "\r" };
                    if (File.Exists(fileName))
                    {
                        StreamReader srprogram = new StreamReader(arg, fileEncoding);
                        srcStr = srprogram.ReadToEnd();
                        fileEncoding = srprogram.CurrentEncoding;
                        srprogram.Close();
                    }
                    // Lines are split as ReadLine counts them and joined with the file's own ending.
                    string lineEnd = srcStr.Contains("\r\n") ? "\r\n" : srcStr.Contains("\r") ? "\r" : "\n";
                    string[] srcStrArr = srcStr.Split(lineEnds, StringSplitOptions.None);
                    // Splitting on the same endings ReadLine recognises keeps the indices aligned;
                    // a trailing newline only adds an empty last element, which the join turns
                    // back into that newline.
                    if (srcStrArr.Length >= findLineIndex)
                    {
                        if (isUp)
                            srcStrArr[findLineIndex - 1] = inStr;
                        else
                            srcStrArr[findLineIndex - 1] = inStr + "\r\n" + srcStrArr[findLineIndex - 1];
                        srcStr = "";
                        for (int i = 0; i < srcStrArr.Length - 1; i++)
                        {
                            srcStr = srcStr + srcStrArr[i] + lineEnd;
                        }
                        srcStr = srcStr + srcStrArr[srcStrArr.Length - 1];
                    }
                    else
                    {
                        for (int i = 0; i < findLineIndex - srcStrArr.Length; i++)
                        {
                            srcStr += "\r\n";
                        }
                        srcStr += inStr;
                    }
                    // Written back as read (Latin-1 keeps every byte, or the encoding a BOM names).
                    StreamWriter sw = new StreamWriter(fileName, false, fileEncoding);
                    sw.Write(srcStr);
                    sw.Close();
                }
            }
            catch (Exception)
            { }
        }
    }
}
