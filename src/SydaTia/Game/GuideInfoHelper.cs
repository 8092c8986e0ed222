/*
 * Stores one GuideInfo per prefab in a file named guide_<prefab>.bin, written with
 * SerializeHelper's JSON methods. Saving writes one copy to a GuideInfo folder beside the Unity
 * data folder and another under streaming assets. Loading reads the relative runtime path.
 * ExportAllGuideInfos rebuilds the streaming-assets folder from the editor folder.
 */
using System;
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	public class GuideInfoHelper
	{
		public static string GetEditorSavePath(string prefabName)
		{
			string fileName = string.Format("guide_{0}.bin", prefabName);
			// Taking the parent of dataPath keeps the files outside the data folder. The folder is
			// created on demand, so calling this getter can touch the disk.
			string folder = string.Format("{0}/../GuideInfo", UnityEngine.Application.dataPath);
			if (!System.IO.Directory.Exists(folder))
			{
				System.IO.Directory.CreateDirectory(folder);
			}
			return string.Format("{0}/{1}", folder, fileName);
		}

		public static string GetRuntimeSavePath(string prefabName)
		{
			string fileName = string.Format("guide_{0}.bin", prefabName);
			// The returned path is relative; callers put a root in front of it.
			return string.Format("GuideInfo/{0}", fileName);
		}

		public static void SaveGuideInfo(string prefabName, GuideInfo info)
		{
			// The editor copy is written first, then the runtime copy with the same content.
			SerializeHelper.SerializeJson(GetEditorSavePath(prefabName), info, false);
			string runtimeSavePath = GetRuntimeSavePath(prefabName);
			string saveFolder = FilePath.streamingAssetsPath + runtimeSavePath;
			// Cuts off the file name after the last '/' so the folder can be created before
			// writing.
			saveFolder = saveFolder.Remove(saveFolder.LastIndexOf("/"));
			if (!System.IO.Directory.Exists(saveFolder))
			{
				System.IO.Directory.CreateDirectory(saveFolder);
			}
			SerializeHelper.SerializeJson(FilePath.streamingAssetsPath + runtimeSavePath, info, false);
		}

		public static GuideInfo GetGuideInfo(string prefabName)
		{
			return SerializeHelper.DeserializeJsonRelativePath<GuideInfo>(GetRuntimeSavePath(prefabName), false);
		}

		public static void ExportAllGuideInfos()
		{
			string sourceFolder = string.Format("{0}/../GuideInfo", UnityEngine.Application.dataPath);
			string targetFolder = UnityEngine.Application.streamingAssetsPath + "/GuideInfo/";
			System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(targetFolder);
			// Deleting recursively and recreating the folder removes files that no longer have a
			// source copy.
			if (directoryInfo.Exists)
			{
				directoryInfo.Delete(true);
			}
			directoryInfo.Create();
			directoryInfo = new System.IO.DirectoryInfo(sourceFolder);
			// GetFiles lists only the top level of the source folder and throws if that folder
			// does not exist. Every file in it is read back and rewritten under the same name.
			System.IO.FileInfo[] files = directoryInfo.GetFiles();
			foreach (System.IO.FileInfo fileInfo in files)
			{
				string name = fileInfo.Name;
				using (System.IO.FileStream stream = new System.IO.FileStream(System.IO.Path.Combine(sourceFolder, name), System.IO.FileMode.Open))
				{
					GuideInfo guideInfo = SerializeHelper.DeserializeJson<GuideInfo>(stream, false);
					SerializeHelper.SerializeJson(targetFolder + name, guideInfo, false);
				}
			}
			UnityEngine.Debug.Log("Export Success");
		}
	}
}
