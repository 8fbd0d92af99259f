/*
 * Appends the type name of each server command, one line per command, to a text file in the app's
 * files directory. A new file is used each local day, named with the pattern
 * yyyy.MM.dd.session.txt. Errors while writing are swallowed.
 */
using System;
using Services;
using System.IO;
using AJavaTools;
using Zenmetor.ContractKiller3.Game.Server;

namespace Assets.Scripts.Services.Network
{
	public class SessionWriter : Service
	{
		public SessionWriter()
		{

		}

		public string FileName
		{
			get { return Path.Combine(GameInfo.GetFilesPath(), DateTime.Now.Date.ToString("yyyy.MM.dd") + ".session.txt"); }
		}

		public void WriteCommand(Cmd cmd)
		{
			try
			{
				string type = cmd.GetType().Name;
				using (StreamWriter writer = GetSessionLog())
				{
					writer.WriteLine(type);
				}
			}
			catch (Exception){}
		}

		public void ClearSessionLog()
		{
			File.Delete(FileName);
		}

		StreamWriter GetSessionLog()
		{
			if (!File.Exists(FileName))
				return File.CreateText(FileName);
			// AppendText adds to the end of an existing file, so each day's file grows across
			// sessions until ClearSessionLog deletes it.
			return File.AppendText(FileName);
		}
	}

}
