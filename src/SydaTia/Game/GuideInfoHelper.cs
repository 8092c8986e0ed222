using System;
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	public class GuideInfoHelper
	{
		/// <summary>
		/// The folder sits next to Assets, outside the build, and is created on first use.
		/// </summary>
		public static string GetEditorSavePath(string prefabName)
		{
			string text = string.Format("guide_{0}.bin", prefabName);
			string text2 = string.Format("{0}/../GuideInfo", UnityEngine.Application.dataPath);
			if (!System.IO.Directory.Exists(text2))
			{
				System.IO.Directory.CreateDirectory(text2);
			}
			return string.Format("{0}/{1}", text2, text);
		}

		public static string GetRuntimeSavePath(string prefabName)
		{
			string arg = string.Format("guide_{0}.bin", prefabName);
			return string.Format("GuideInfo/{0}", arg);
		}

		/// <summary>
		/// Writes two copies: the editor copy and the one under streaming assets that GetGuideInfo
		/// reads.
		/// </summary>
		public static void SaveGuideInfo(string prefabName, GuideInfo info)
		{
			SerializeHelper.SerializeJson(GetEditorSavePath(prefabName), info, false);
			string runtimeSavePath = GetRuntimeSavePath(prefabName);
			string text = FilePath.streamingAssetsPath + runtimeSavePath;
			// Cuts off the file name so only its folder is created.
			text = text.Remove(text.LastIndexOf("/"));
			if (!System.IO.Directory.Exists(text))
			{
				System.IO.Directory.CreateDirectory(text);
			}
			SerializeHelper.SerializeJson(FilePath.streamingAssetsPath + runtimeSavePath, info, false);
		}

		public static GuideInfo GetGuideInfo(string prefabName)
		{
			return SerializeHelper.DeserializeJsonRelativePath<GuideInfo>(GetRuntimeSavePath(prefabName), false);
		}

		/// <summary>
		/// Rebuilds streaming GuideInfo from the editor folder. The target is deleted first, so
		/// files missing from the source are removed. The source folder must exist, or GetFiles
		/// throws.
		/// </summary>
		public static void ExportAllGuideInfos()
		{
			string a = string.Format("{0}/../GuideInfo", UnityEngine.Application.dataPath);
			string text = UnityEngine.Application.streamingAssetsPath + "/GuideInfo/";
			System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(text);
			if (directoryInfo.Exists)
			{
				directoryInfo.Delete(true);
			}
			directoryInfo.Create();
			directoryInfo = new System.IO.DirectoryInfo(a);
			System.IO.FileInfo[] files = directoryInfo.GetFiles();
			foreach (System.IO.FileInfo fileInfo in files)
			{
				string name = fileInfo.Name;
				using (System.IO.FileStream stream = new System.IO.FileStream(System.IO.Path.Combine(a, name), System.IO.FileMode.Open))
				{
					// Every file is read back as JSON and written again, so a file that is not
					// GuideInfo data stops the export.
					GuideInfo guideInfo = SerializeHelper.DeserializeJson<GuideInfo>(stream, false);
					SerializeHelper.SerializeJson(text + name, guideInfo, false);
				}
			}
			UnityEngine.Debug.Log("Export Success");
		}
	}
}
