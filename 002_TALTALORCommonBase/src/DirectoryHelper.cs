/*
 * Holds file-system helpers: a recursive folder delete that reports failure by returning false, a
 * path trimmer, a relative-path builder and a comparer that orders files newest first.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace TALTALOR.Common.Base
{
    public class DirectoryHelper
    {
        /// <summary>
        /// Deletes the folder and everything under it, depth first. Files are deleted and their
        /// paths written to the console, and any other entry is taken as a subfolder and handled by
        /// a recursive call. Any exception ends the walk and returns false, and entries already
        /// deleted stay gone.
        /// </summary>
        public static bool DeleteDir(string file)
        {
            try
            {
                DirectoryInfo info = new DirectoryInfo(file);
                info.Attributes = FileAttributes.Normal & FileAttributes.ReadOnly;

                File.SetAttributes(file, FileAttributes.Normal);

                //判断目录下是否存在文件夹
                if (Directory.Exists(file))
                {
                    // The recursive call's result is ignored. When a subfolder cannot be emptied
                    // it stays, so the later Directory.Delete on this non-empty folder throws and
                    // this level returns false too.
                    foreach (string f in Directory.GetFileSystemEntries(file))
                    {
                        if (File.Exists(f))//如果有子文件删除文件
                        {
                            File.Delete(f);
                            Console.WriteLine(f);
                        }
                        else
                        {
                            //循环递归删除子文件夹
                            DeleteDir(f);
                        }
                    }

                    //删除空文件夹
                    Directory.Delete(file);
                }

                return true;
                
            }
            catch (Exception) //异常处理
            {
                return false;
            }
            
        }

        /// <summary>
        /// Cuts the string at the last backslash followed by value, dropping that backslash and
        /// everything after it: "C:\a\bin\x" with value "bin" gives "C:\a". Without a match the
        /// string comes back unchanged.
        /// </summary>
        public static string RemoveLastChar(string str,string value)
        {
            int lastIndex= str.LastIndexOf("\\" + value);
            if(lastIndex != -1)
            {
                return str.Substring(0, lastIndex);
            }
            else
                return str;
        }

        /// <summary>
        /// 返回相对路径
        /// </summary>
        /// <param name="strBasePath">基础路径，绝对路径</param>
        /// <param name="strFullPath">完整路径，绝对路径</param>
        /// <returns>如果失败返回空串</returns>
        public static string GetRelativePath(string strBasePath, string strFullPath)
        {
            if (strBasePath == null)
                throw new ArgumentNullException("strBasePath");

            if (strFullPath == null)
                throw new ArgumentNullException("strFullPath");

            strBasePath = Path.GetFullPath(strBasePath);
            strFullPath = Path.GetFullPath(strFullPath);

            // Slot 0 holds -1 so the first level starts at offset 0. The later slots hold each
            // backslash offset and, unless the path ends in a backslash, its length as the end of
            // the last level. For base "C:\a\b" this gives -1, 2, 4, 6.
            int[] iSlashPos = new int[strBasePath.Length];
            int iCnt = 0;

            // 在基础路径中找出子目录
            iSlashPos[iCnt] = -1;
            iCnt++;

            int pos = 0;
            while (true)
            {
                pos = strBasePath.IndexOf('\\', pos);
                if (pos == -1)
                {
                    break;
                }
                iSlashPos[iCnt] = pos;
                iCnt++;
                pos++;
            }

            // 文件目录，把最后一个子目录的偏移设为字符个数,并加一
            // 这样，可以统一处理任意两个路径了
            if (!strBasePath.EndsWith("\\"))
            {
                iSlashPos[iCnt] = strBasePath.Length;
                iCnt++;
            }

            // 确定目录交叉
            int iStart = -1;

            // Compares one folder level at a time, ignoring case, at the same offsets in both
            // paths; stops at the first level that differs, including one whose name in the full
            // path goes on past the base's (base "C:\a\b", full "C:\a\bc").
            for (int i = 1; i < iCnt; i++)
            {
                int iStartPos = iSlashPos[i - 1] + 1;
                int iLen = iSlashPos[i] - iStartPos;

                if (String.Compare(strBasePath, iStartPos,
                                     strFullPath, iStartPos, iLen, true) != 0
                    || (iSlashPos[i] < strFullPath.Length && strFullPath[iSlashPos[i]] != '\\'))
                {
                    break;
                }

                // 检测完毕一级，保存
                iStart = i;
            }

            // 有一级相同或更多
            if (iStart != -1)
            {
                // 基础路径剩下的级数个数的 .\ 串以描述和给定目录的交叉位置。
                // 给定的，实际的路径，在交叉处可以和基础路径没有任何关系。所以要取得。
                System.Text.StringBuilder stbuf = new System.Text.StringBuilder();
                // Adds one ..\ step for each base level past the shared ones, then the full path's
                // text after the shared part. Base "C:\a\b" and full "C:\a\c\d.txt" share levels
                // "C:" and "a", so one step is added and the tail "c\d.txt" gives "..\c\d.txt".
                // Equal paths leave nothing, so the result is .\ instead.
                for (int i = iStart + 1; i < iCnt; i++)
                    stbuf.Append("..\\");

                int iFullStart = iSlashPos[iStart] + 1;
                if (iFullStart < strFullPath.Length)
                    stbuf.Append(strFullPath.Substring(iFullStart));


                String strResult = stbuf.ToString();
                return (strResult == String.Empty) ? ".\\" : strResult;
            }
            else
            {
                // Reached when not even the first level, the drive, matches; the result is then
                // the normalized absolute full path.
                return strFullPath;
            }
        }
    }

    public class FileComparer : System.Collections.IComparer
    {
        /// <summary>
        /// Orders FileInfo objects by creation time, newest first, because f2 is compared to f1.
        /// Both arguments must be FileInfo, since the as-casts give null otherwise.
        /// </summary>
        int System.Collections.IComparer.Compare(object o1, object o2)
        {
            FileInfo f1 = o1 as FileInfo;
            FileInfo f2 = o2 as FileInfo;

            return f2.CreationTime.CompareTo(f1.CreationTime); //时间倒序
        }
    }
}
