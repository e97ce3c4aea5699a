/*
 * Decides whether a saved recipe may be run. It loads the recipe from the recipe directory, checks
 * that it has measurement points, and checks that the profile files those points name exist on
 * disk. The first argument only picks the recipe kind by its prefix; the second gives the file
 * location relative to Global.RecipeDirectory. Each failed check shows a MessageBox and returns
 * false. Any exception, such as a missing folder or an unreadable file, is caught, shown and also
 * turned into false.
 */
using TALTALOR.Common.Recipes.Stress;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using TALTALOR.Common.Base;
using TALTALOR.Common.Configure;

namespace TALTALOR.Common.Recipes
{
    public class RecipeCheck
    {
        public static Boolean IsRecipeCanBeUsed(String path, String RecipePath)
        {
            try
            {

                String FilmRecipenFullPath = Path.Combine(Global.RecipeDirectory, RecipePath);
                // This prefix test is case-sensitive: a path starting with \StressRecipe loads a
                // StressRecipe, and any other path, including a lowercase variant, is read as a
                // FilmRecipe.
                if (path.StartsWith("\\StressRecipe"))
                {
                    StressRecipe temp = BaseBranch.ReadConfigFile<StressRecipe>(FilmRecipenFullPath);
                    ObservableCollection<StressPoint> stressPoints = temp.StressGaugePoint;
                    if (stressPoints == null || stressPoints.Count == 0)
                    {
                        MessageBox.Show("Do not have any point");
                        return false;
                    }
                }
                else
                {
                    // If ReadConfigFile returns null, reading RecipeType below throws, and the
                    // catch block reports it.
                    FilmRecipe temp = BaseBranch.ReadConfigFile<FilmRecipe>(FilmRecipenFullPath);
                    if (temp.RecipeType == RecipeType.Blanket)
                    {
                        if (temp.MeasurePoints.Count == 0)
                        {
                            MessageBox.Show("FilmRecipe MeasurePoint count is 0!");
                            return false;
                        }
                        else
                        {
                            bool IsAssociateSERecipe = false;

                            // Only files directly inside each subfolder of user are compared, so a
                            // profile stored directly in user, or one level deeper, is not found.
                            // Names are compared with their extensions, exactly and
                            // case-sensitively.
                            String SERecipeDirectory = Global.RootDirectory + "\\SE\\Profile\\user";
                            DirectoryInfo direction = new DirectoryInfo(SERecipeDirectory);
                            DirectoryInfo[] directories = direction.GetDirectories();
                            // Every point needs its own profile file: the first point with an
                            // empty profile name or without a matching file stops the loop and
                            // fails the check.
                            foreach (var x in temp.MeasurePoints)
                            {
                                IsAssociateSERecipe = false;
                                if (x.ProfileName == ("")) { IsAssociateSERecipe = false; break; }
                                else
                                {
                                    foreach (DirectoryInfo y in directories)
                                    {
                                        FileInfo[] files = y.GetFiles();
                                        foreach (FileInfo z in files)
                                        {
                                            if (x.ProfileName == (z.Name)) { IsAssociateSERecipe = true; }
                                        }
                                    }
                                }

                                if (!IsAssociateSERecipe) break;
                            }
                            if (!IsAssociateSERecipe) { MessageBox.Show(" Has Point do not have assosiated SERecipe!"); return false; }

                        }
                    }
                    else
                    {//产品图检查
                        String SERecipeDirectory = Global.RootDirectory + "\\SE\\Profile\\user";
                        DirectoryInfo direction = new DirectoryInfo(SERecipeDirectory);
                        // temp2 and the not-found queries built from it are deferred, so Any,
                        // Count, First and Join each rescan the folders.
                        var temp2 = direction.GetDirectories().SelectMany(x => x.GetFiles()).Select(x => x.Name);
                        // Only Film points are looked up in the profile folders here, and an empty
                        // point list finds nothing missing and passes. A missing name appears once
                        // per point that uses it: two points naming a missing a give Count 2, and
                        // the message lists 'a','a'.
                        var notFoundSERecipeNames = temp.MeasurePoints.Where(x => x.MeasureType == MeasureType.Film && !temp2.Contains(x.ProfileName)).Select(x => x.ProfileName);
                        if (notFoundSERecipeNames.Any())
                        {
                            if (notFoundSERecipeNames.Count() == 1)
                                MessageBox.Show("SE recipe:'" + notFoundSERecipeNames.First() + "' not found");
                            else
                                MessageBox.Show("SE recipes:" + String.Join(",", notFoundSERecipeNames.Select(x => "'" + x + "'")) + " could not be found");
                            return false;
                        }

                        var OCDRecipeDirectory = Global.RootDirectory + "\\SE\\OCD\\Library";
                        DirectoryInfo direction2 = new DirectoryInfo(OCDRecipeDirectory);
                        // OCD files are searched in every subfolder of Library and matched by full
                        // file name, so a point's ProfileName must include .bin. For example,
                        // m1.bin matches and m1 does not.
                        var temp3 = direction2.GetFiles("*.bin", SearchOption.AllDirectories).Select(x => x.Name);
                        var notFoundOCDRecipeNames = temp.MeasurePoints.Where(x => x.MeasureType == MeasureType.OCD && !temp3.Contains(x.ProfileName)).Select(x => x.ProfileName);
                        if (notFoundOCDRecipeNames.Any())
                        {
                            if (notFoundOCDRecipeNames.Count() == 1)
                                MessageBox.Show("OCD recipe:'" + notFoundOCDRecipeNames.First() + "' not found");
                            else
                                MessageBox.Show("OCD recipes:" + String.Join(",", notFoundOCDRecipeNames.Select(x => "'" + x + "'")) + " could not be found");
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Can not retrieve all assosiated recipe bodies. Exception:" + ex.Message);
                return false;
            }
        }

    }
}
