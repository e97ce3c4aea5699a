/*
 * Message carrying a whole stress recipe, a new empty one by default.
 */
using TALTALOR.Common.Recipes.Stress;

namespace TALTALOR.Common.Base.Messages
{
    public class StressMappingResultMessage : BaseMessage
    {
       public StressRecipe StressRecipe = new StressRecipe();
    }
}
