/*
 * Marks a tutorial finished by storing true under its id in persistency, saved at once.
 */
using BrataRen.Framework.Services;

namespace BrataRen.CityMerge.Tutorial
{
    public class TutorialScriptLibrary
    {
        public void OnTutorialComplete(string tutorialId)
        {
            ServiceLocator.Instance.GetService<IPersistencyService>().SetBool(tutorialId, true, true);
        }
    }
}
