// Stand-in for PC-DMIS's PartPrograms, PartProgram and EditWindow (COM library PCDLRN), not PC-DMIS itself;
// written from the callers in src/. A part program is saved as plain text, one command a line.
using System;
using System.Collections.Generic;
using System.IO;

namespace PCDLRN
{
  public class PartPrograms
  {
    private readonly List<PartProgram> programs = new List<PartProgram>();

    internal PartProgram Active { get; private set; }

    // A new part program, which becomes the active one.
    public PartProgram Add(string fileName, UNITTYPE units, string machine, string probe)
    {
      // Units, machine and probe are not kept here, whereas PC-DMIS creates the program with them.
      return Activate(new PartProgram(this, fileName));
    }

    // The part program saved in the file; fails for a missing file.
    public PartProgram Open(string fileName, string machine)
    {
      PartProgram program = new PartProgram(this, fileName);
      foreach (string line in File.ReadAllLines(fileName))
      {
        program.Commands.Read(line);
      }
      return Activate(program);
    }

    private PartProgram Activate(PartProgram program)
    {
      programs.Add(program);
      return Active = program;
    }

    internal void Remove(PartProgram program)
    {
      programs.Remove(program);
      if (Active == program)
      {
        Active = programs.Count > 0 ? programs[programs.Count - 1] : null;
      }
    }

    internal void CloseAll()
    {
      programs.Clear();
      Active = null;
    }
  }

  public class PartProgram
  {
    private readonly PartPrograms owner;
    private readonly string fileName;

    internal PartProgram(PartPrograms owner, string fileName)
    {
      this.owner = owner;
      this.fileName = fileName;
      Commands = new Commands();
      EditWindow = new EditWindow();
    }

    public Commands Commands { get; private set; }

    public EditWindow EditWindow { get; private set; }

    // Fails for a missing layout file.
    public void LoadLayout(string fileName)
    {
      if (!File.Exists(fileName))
      {
        throw new FileNotFoundException("Layout file not found.", fileName);
      }
    }

    public void Save()
    {
      File.WriteAllLines(fileName, Commands.Write());
    }

    public void Close()
    {
      owner.Remove(this);
    }

    public void Quit()
    {
      owner.Remove(this);
    }
  }

  public class EditWindow
  {
    public bool Visible { get; set; }
  }
}
