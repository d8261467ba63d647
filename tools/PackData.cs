// Packs the table sources under Assets/editordata into the packages the game reads under
// Assets/StreamingAssets/data, with the project's own code: RCD's CSV loader and package writer
// (data/csv_data.package, with Assets/UI/Others/Resources/Localization.csv as UI_Localization) and
// DataPackage (data/scene_npc_config.package: one block a file - scene configs, aitable, transmit_table -
// named after the file without its extension) and the Lua scripts under Assets/editordata/script into
// script/all_scrpt_in_one.package (gzip DataPackage: one block a script, named by its path under script/,
// as UniLuaUtil.LoadAllScript reads it).
// Built and run by tools/pack-data.sh.
using System;
using System.IO;
using UnityEngine;

public static class PackData
{
	public static void Main()
	{
		// RCD reads its tables from ../editordata/csv/ and ../editordata/client_only_csv/.
		Directory.SetCurrentDirectory(Application.streamingAssetsPath);
		RCD.LoadAllTextFile();
		RCD.SaveAllBinaryFileToPackage();

		DataPackage scenes = new DataPackage(DataPackage.CompressMode.CompressMode_Decompression);
		string[] files = Directory.GetFiles(Application.dataPath + "/editordata/scene_npc_config");
		Array.Sort(files, StringComparer.Ordinal);
		foreach (string file in files)
			scenes.WriteDataBlock(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
		scenes.SaveToFile(ResManager.ResPath + "data/scene_npc_config.package");

		string scriptRoot = Application.dataPath + "/editordata/script/";
		DataPackage scripts = new DataPackage(DataPackage.CompressMode.Gzip);
		files = Directory.GetFiles(scriptRoot, "*", SearchOption.AllDirectories);
		Array.Sort(files, StringComparer.Ordinal);
		foreach (string file in files)
			scripts.WriteDataBlock(File.ReadAllBytes(file), file.Substring(scriptRoot.Length).Replace('\\', '/'));
		scripts.SaveToFile(ResManager.ResPath + "script/all_scrpt_in_one.package");
	}
}
