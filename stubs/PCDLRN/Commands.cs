// Stand-in for PC-DMIS's Commands, Command, the feature command behind Command.FeatureCommand and PointData
// (COM library PCDLRN), not PC-DMIS itself; written from the callers in src/. A command keeps its fields' text
// by field and index; executing it measures as offline PC-DMIS does: the measured values become the theoretical ones.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PCDLRN
{
  public class Commands
  {
    private readonly List<Command> commands = new List<Command>();
    private int insertionPoint = 0;

    public int Count
    {
      get { return commands.Count; }
    }

    // The command at a 1-based index, or null where there is none.
    public Command Item(int index)
    {
      return index >= 1 && index <= commands.Count ? commands[index - 1] : null;
    }

    // New commands go after the given one; null puts them first.
    public void InsertionPointAfter(Command command)
    {
      insertionPoint = commands.IndexOf(command) + 1;
    }

    // A new command at the insertion point, which then moves after it.
    public Command Add(OBTYPE type, bool autoPosition)
    {
      Command command = new Command(type);
      commands.Insert(insertionPoint++, command);
      return command;
    }

    internal IEnumerable<string> Write()
    {
      return commands.Select(c => c.Type + "\t" + string.Join("\t", c.Fields.Select(f => f.Key + "=" + f.Value)));
    }

    internal void Read(string line)
    {
      string[] parts = line.Split('\t');
      Command command = Add((OBTYPE)Enum.Parse(typeof(OBTYPE), parts[0]), false);
      foreach (string field in parts.Skip(1).Where(p => p.Length > 0))
      {
        int equals = field.IndexOf('=');
        command.Fields[field.Substring(0, equals)] = field.Substring(equals + 1);
      }
    }
  }

  public class Command
  {
    internal Command(OBTYPE type)
    {
      Type = type;
      Fields = new Dictionary<string, string>();
      FeatureCommand = new FeatureCommand(this);
    }

    internal OBTYPE Type { get; private set; }

    // Field text by "FIELD:index".
    internal Dictionary<string, string> Fields { get; private set; }

    public FeatureCommand FeatureCommand { get; private set; }

    public string GetText(ENUM_FIELD_TYPES field, int typeIndex)
    {
      string text;
      return Fields.TryGetValue(field + ":" + typeIndex, out text) ? text : "";
    }

    public bool PutText(string text, ENUM_FIELD_TYPES field, int typeIndex)
    {
      Fields[field + ":" + typeIndex] = text;
      return true;
    }

    // The field keeps the number of its toggle, which GetText gives back.
    public bool SetToggleString(int toggle, ENUM_FIELD_TYPES field, int typeIndex)
    {
      return PutText(toggle.ToString(), field, typeIndex);
    }

    public bool EXECUTE()
    {
      foreach (string axis in new[] { "X", "Y", "Z", "I", "J", "K" })
      {
        string theo;
        if (Fields.TryGetValue("THEO_" + axis + ":0", out theo))
        {
          Fields["MEAS_" + axis + ":0"] = theo;
        }
      }
      return true;
    }
  }

  // The feature data of a command: points and vectors of the THEO and MEAS data sets show in its fields
  // THEO_X/Y/Z, MEAS_X/Y/Z and MEAS_I/J/K, with six decimals as PC-DMIS gives them.
  public class FeatureCommand
  {
    private readonly Command command;

    internal FeatureCommand(Command command)
    {
      this.command = command;
    }

    // The tip radius (FDATA_TIPRADIUS) is taken; nothing in src/ reads it back.
    public bool PutData(ref PointData data, FDATA_TYPES dataType, FDATA_DATASET dataSet, FDATA_COORDSYS coordSys, string alignment, ENUM_PLANE_TYPE plane)
    {
      return true;
    }

    public bool PutPoint(FPOINT_TYPES pointType, FDATA_DATASET dataSet, double x, double y, double z)
    {
      return Put(dataSet, "X", "Y", "Z", x, y, z);
    }

    public bool PutVector(FVECTOR_TYPES vectorType, FDATA_DATASET dataSet, double i, double j, double k)
    {
      return Put(dataSet, "I", "J", "K", i, j, k);
    }

    private bool Put(FDATA_DATASET dataSet, string a, string b, string c, double va, double vb, double vc)
    {
      string prefix = dataSet == FDATA_DATASET.FDATA_THEO ? "THEO_" : "MEAS_";
      command.Fields[prefix + a + ":0"] = va.ToString("F6");
      command.Fields[prefix + b + ":0"] = vb.ToString("F6");
      command.Fields[prefix + c + ":0"] = vc.ToString("F6");
      return true;
    }
  }

  public class PointData
  {
    public double X { get; set; }

    public double Y { get; set; }

    public double Z { get; set; }

    public void XYZ(double x, double y, double z)
    {
      X = x;
      Y = y;
      Z = z;
    }
  }
}
