/*
 * Rewrites a GBK-encoded P2X text file so each line starting with NAME points to an .XLS file in a
 * given directory. changeP2X loads all lines, replaces those, deletes the file and writes the
 * lines back, dropping empty ones.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace SharedUtilities
{
  public class Print2Excel
  {
    public static void changeP2X(string P2XFilePath, string CurrentDeploymentDirectory, string fileName)
    {
      List<string> infoList = ReadInfoFromFile(P2XFilePath);
      for (int i=0; i<infoList.Count; i++)
      {
        if(infoList[i].StartsWith("NAME", StringComparison.Ordinal))
        {
          // E.g. directory C:\out and fileName R1 give NAME=C:\out\R1.XLS; the rest of the old
          // line is discarded.
          infoList[i] = "NAME="+CurrentDeploymentDirectory + "\\" + fileName + ".XLS";
        }
      }
      // Deleting first means the OpenOrCreate stream writes into an empty file, so no tail of
      // longer old content survives.
      File.Delete(P2XFilePath);
      WriteInfoTofile(P2XFilePath, infoList);
    }
    private static List<string> ReadInfoFromFile(string filePath)
    {
      if (File.Exists(filePath))
      {
        List<string> listInfo = new List<string>();
        //The encoding of P2X file is GBK
        using (StreamReader streamReader = new StreamReader(filePath, Encoding.GetEncoding("GBK")))
        {
          while (!streamReader.EndOfStream)
          {
            string strLine = streamReader.ReadLine();
            listInfo.Add(strLine);
          }
        }
        return listInfo;
      }
      return null;
    }

    private static void WriteInfoTofile(string filePath, List<string> list)
    {
      StreamWriter streamWriter;
      FileStream fileWriter = new FileStream(filePath, FileMode.OpenOrCreate);
      using (streamWriter = new StreamWriter(fileWriter, Encoding.GetEncoding("GBK")))
      {
        foreach (string lineString in list)
        {
          if (!string.IsNullOrEmpty(lineString))
          {
            streamWriter.WriteLine(lineString);
          }
        }
      }
      streamWriter.Close();
    }
  }
}
