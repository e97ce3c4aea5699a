/*
 * Builds output file paths for test results, images and spectra under the folders in Global,
 * mostly with a daily subfolder named by Global.DateStringFormatToDay. Each builder replaces null
 * or empty name parts with "Unknown" placeholders. CreateFolderAndCutIfOverLong then creates the
 * parent folder if it is missing and shortens the file name of a very long path. GetReleativePath
 * turns an absolute path back into one relative to Global.RootDirectory.
 */
using Cimetrix.CimControlFramework.Data;
using TALTALOR.Common.Logging;
using System;

namespace TALTALOR.Common.Base
{
    public static class PathHandler
    {
        public enum RecipeTypePathEnum
        {
            Film,
            OCD,
            Stress,
            Bow
        }

        /// <summary>
        /// 获取test result文件目录
        /// </summary>
        /// <param name="recipeName"></param>
        /// <param name="lotID"></param>
        /// <param name="testResultName"></param>
        /// <returns></returns>
        public static string GetTestResultPath(string recipeName, string lotID, string testResultName, RecipeTypePathEnum type)
        {
            string returnStr = "";
            string strTime = System.DateTime.Now.ToString(Global.DateStringFormatToDay);

            FixStringIfNull(ref recipeName, "Recipe");
            FixStringIfNull(ref lotID, "LotID");
            FixStringIfNull(ref testResultName, "Name");

            // Film and OCD share the FilmResult tree. For type Stress and name "r.csv" the path is
            // TestResultDirectory + StressResult\Stress\<day>\r.csv.
            switch (type)
            {
                case RecipeTypePathEnum.Film:
                case RecipeTypePathEnum.OCD:
                    returnStr = Global.TestResultDirectory
                        + "FilmResult" + "\\" + strTime
                        + "\\" + testResultName;
                    break;
                case RecipeTypePathEnum.Bow:
                    returnStr = Global.TestResultDirectory + "StressResult\\BOW"
                        + "\\" + strTime
                        + "\\" + testResultName;
                    break;
                case RecipeTypePathEnum.Stress:
                    returnStr = Global.TestResultDirectory + "StressResult\\Stress"
                         + "\\" + strTime
                         + "\\" + testResultName;
                    break;
            }

            CreateFolderAndCutIfOverLong(ref returnStr);
            
            return returnStr;
        }
        
        /// <summary>
        /// 获取最新的image 文件目录
        /// </summary>
        /// <param name="recipeName"></param>
        /// <param name="lotID"></param>
        /// <param name="waferID"></param>
        /// <param name="imageName"></param>
        /// <returns></returns>
        public static string GetImagePath(string recipeName, string lotID, string waferID, string imageName)
        {
            string returnStr = "";
            string strTime = System.DateTime.Now.ToString(Global.DateStringFormatToDay);

            FixStringIfNull(ref recipeName, "Recipe");
            FixStringIfNull(ref lotID, "LotID");
            FixStringIfNull(ref waferID, "WaferID");
            FixStringIfNull(ref imageName, "Name");

            // The path is TemplateMatcheImagesDirectory, a daily folder, then the image name.
            returnStr = Global.TemplateMatcheImagesDirectory + "\\" + strTime
                        + "\\" + imageName;
            CreateFolderAndCutIfOverLong(ref returnStr);

            return returnStr;
        }

        /// <summary> 
        /// 获取Spectrum文件目录
        /// </summary>
        /// <param name="recipeName"></param>
        /// <param name="lotID"></param>
        /// <param name="waferID"></param>
        /// <param name="spectrumName"></param>
        /// <returns></returns>
        public static string GetSpectrumPath(string recipeName, string lotID, string waferID, string spectrumName, string headName, bool createFolder)
        {
            string returnStr = "";
            string strTime = System.DateTime.Now.ToString(Global.DateStringFormatToDay);

            FixStringIfNull(ref recipeName, "Recipe");
            FixStringIfNull(ref lotID, "LotID");
            FixStringIfNull(ref waferID, "WaferID");
            FixStringIfNull(ref spectrumName, "Name");

            // No daily folder is added here; the file goes straight under headName. headName is
            // not placeholder-filled, so a null headName makes Path.Combine throw. createFolder
            // false skips creating the parent folder.
            returnStr = System.IO.Path.Combine(headName, spectrumName);
            CreateFolderAndCutIfOverLong(ref returnStr, createFolder);

            return returnStr;
        }
        public static string GetReleativePath(string fullPath)
        {
            // Removes every occurrence of RootDirectory, case-sensitively: root "D:\App" turns
            // "D:\App\Data\x.csv" into "\Data\x.csv", keeping the leading backslash.
            return fullPath.Replace(Global.RootDirectory, "");
        }

        private static void SetProperty()
        {


        }

        private static void FixStringIfNull(ref string message, string info)
        {
            // Null or empty becomes "Unknown" plus info; for example, a null lotID becomes
            // "UnknownLotID".
            if (string.IsNullOrEmpty(message))
            {
                message = "Unknown" + info;
            }
        }

        /// <summary>
        /// 检查是否超过260的文件名长度限制.超过则裁剪.
        /// </summary>
        /// <param name="fullPath">源文件路径</param>
        private static void CreateFolderAndCutIfOverLong(ref string fullPath,bool createFolder = true)
        {
            // Shortens only the file name, so a path of 258 characters or more comes back 257
            // long. At 270 characters nCutLength is 12, and a 21-character name keeps 8 characters
            // (21 - 12 - 1). The folder is created before the cut, and the cut keeps the same
            // folder, so the folder stays valid.
            string returnStr = fullPath;

            try
            {
                string directory = System.IO.Path.GetDirectoryName(fullPath);
                string fileNameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(fullPath);
                string extension = System.IO.Path.GetExtension(fullPath);
                if (createFolder == true && System.IO.Directory.Exists(directory)==false)
                {
                    System.IO.Directory.CreateDirectory(directory);
                }

                if (fullPath.Length >= 258)
                {
                    int nCutLength = fullPath.Length - 258;
                    // When the name has too few characters to lose, the path is returned at full
                    // length.
                    if (fileNameWithoutExt.Length - 1 > nCutLength)
                    {
                        string filenameCut = fileNameWithoutExt.Substring(0, fileNameWithoutExt.Length - nCutLength - 1);
                        returnStr = System.IO.Path.Combine(directory, filenameCut + extension);
                    }
                    else
                    {
                        //TestResult太长一般为测量点较多 恐怕无法修改该名称 只能手动另存
                    }
                }
            }
            catch
            {
                //ignore
            }
            finally
            {
                // Runs on success and failure alike. After any caught exception returnStr still
                // holds the original path, which is written back.
                fullPath = returnStr;
            }
        }
    }
}
