/*
 * Page presenter that hands the platform presenter to its MvvmCross Forms base and changes no
 * behaviour.
 */
namespace Solvavan.Forms.UI
{
	using MvvmCross.Forms.Core;
	using MvvmCross.Forms.Presenters;
    

	public class CustomFormsPresenter : MvxFormsPagePresenter
    {
        public CustomFormsPresenter(IMvxFormsViewPresenter platformPresenter) : base(platformPresenter)
        {
        }

        
    }

}
