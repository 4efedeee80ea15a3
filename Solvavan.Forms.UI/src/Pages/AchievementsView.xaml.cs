/*
 * Runs an achievements page that animates level stars, medals and achievement items in a staggered
 * sequence and shows one shared details panel under a tapped achievement. Star and medal
 * animations run when the page appears and again whenever their layouts raise a StarsCount change.
 * Those subscriptions and the panel are removed when the page disappears. On the first size
 * allocation, two description views record their natural heights and are then collapsed to zero so
 * ExpandEffect can open them later.
 */
using System;
using System.ComponentModel;
using Solvavan.Core.ViewModels;
using Solvavan.Forms.UI.CustomControls;
using Solvavan.Forms.UI.Effects;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;

namespace Solvavan.Forms.UI.Pages
{
	[MvxContentPagePresentation(NoHistory = true)]
	public partial class AchievementsView : MvxContentPageBaseMusic<AchievementsViewModel>
	{
		bool FirstInit = true;
		CustomImageButton currentCustomImageButton;
		GridDetails gridDetails;
		static double DisplayWidth;
		/// <summary>
		/// Cubic Bezier on the Y values only (0, 0.8, 3, 1); the X coordinates are ignored. It
		/// starts at 0 and ends at 1 but overshoots in between: at t = 0.5 it gives 0.3 + 1.125 +
		/// 0.125 = 1.55.
		/// </summary>
		Func<double, double> CustomEase = t =>
		{
			var p0 = new Point(0, 0);
			var p1 = new Point(0, 0.8);
			var p2 = new Point(3, 3);
			var p3 = new Point(1, 1);
			return Math.Pow((1 - t), 3) * p0.Y
				+ 3 * Math.Pow((1 - t), 2) * t * p1.Y
				+ 3 * (1 - t) * t * t * p2.Y
				+ t * t * t * p3.Y;
		};
		public AchievementsView()
		{
			InitializeComponent();
			// This must be set before GridDetails is built, because its constructor reads
			// DisplayWidth for its width.
			DisplayWidth = 244;
			gridDetails = new GridDetails();
		}
		private void AchievementItem_Click(object sender, EventArgs e)
		{
			try
			{
				// Tapping the same button while the panel is open only collapses it.
				if (currentCustomImageButton == (sender as CustomImageButton) && ExpandOpacityEffect.GetExpanded(gridDetails))
				{
					ExpandOpacityEffect.SetExpanded(gridDetails, false);
				}
				else
				{
					currentCustomImageButton = sender as CustomImageButton;
					gridDetails.Opacity = 0;
					// The panel is removed first, so the index found below counts only item views.
					achievementItemsLayout.Children.Remove(gridDetails);
					gridDetails.Opacity = 1;
					// The panel is reset to a 1-unit height and set to collapsed, so each tap
					// expands it again from almost nothing.
					gridDetails.HeightRequest = 1;
					ExpandOpacityEffect.SetExpanded(gridDetails, false);
					gridDetails.labelDetails.Text = currentCustomImageButton.Active ? currentCustomImageButton.DescriptionAchieved : currentCustomImageButton.Description;
					var itemView = (sender as CustomImageButton).Parent as View;
					var position = achievementItemsLayout.Children.IndexOf(itemView);
					gridDetails.WidthRequest = achievementItemsLayout.Width;
					// Puts the panel after the tapped item's row of four. For example, position 5
					// gives (5/4+1)*4 = 8. On a short last row the index is clamped to the child
					// count.
					achievementItemsLayout.Children.Insert(Math.Min((position / 4 + 1) * 4, achievementItemsLayout.Children.Count), gridDetails);
					// The target height is the text stack's height plus its top and bottom
					// margins, each truncated to an int.
					ExpandOpacityEffect.SetExpandHeight(gridDetails, (int)gridDetails.stackLayoutDetails.Height + (int)gridDetails.stackLayoutDetails.Margin.Top + (int)gridDetails.stackLayoutDetails.Margin.Bottom);
					ExpandOpacityEffect.SetExpanded(gridDetails, true);
				}
			}
			catch (Exception)
			{
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			ShowLevelStars();
			// Subscriptions are added on each appearance and removed in OnDisappearing, so they do
			// not pile up across visits.
			levelStarsLayout.PropertyChanged += LevelStarsLayout_PropertyChanged;
			ShowAchievementMedals();
			achievementMedalLayout.PropertyChanged += AchievementMedalLayout_PropertyChanged;
		}
		void AchievementMedalLayout_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "StarsCount")
			{
				ShowAchievementMedals();
			}
		}
		void LevelStarsLayout_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "StarsCount")
			{
				ShowLevelStars();
			}
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			levelStarsLayout.PropertyChanged -= LevelStarsLayout_PropertyChanged;
			achievementMedalLayout.PropertyChanged -= AchievementMedalLayout_PropertyChanged;
			// Dropping the panel here means the next tap always reinserts a fresh, collapsed
			// panel.
			achievementItemsLayout.Children.Remove(gridDetails);
		}

		public void ShowAchievementItems()
		{
			var StartDelay = 0;
			var Duration = 500;
			// Each child must be a Grid whose second child is a CustomImageButton. Only active
			// buttons fade in, and only they advance the delay, which runs 200, 400, 600 and so
			// on.
			for (var i = 0; i < achievementItemsLayout.Count; i++)
			{
				var item = achievementItemsLayout.Children[i] as Grid;
				if ((item.Children[1] as CustomImageButton).Active)
				{
					AnimationEffect.SetDuration((item.Children[1] as CustomImageButton), Duration);
					AnimationEffect.SetInterpolator((item.Children[1] as CustomImageButton), AnimationEffect.Interpolator.CustomEase);
					AnimationEffect.SetFadeTo((item.Children[1] as CustomImageButton), 1);
					AnimationEffect.SetStartDelay((item.Children[1] as CustomImageButton), StartDelay += 200);
				}
			}
		}

		public void ShowLevelStars()
		{
			var StartDelay = 0;
			var Duration = 500;
			// Animates the first StarsCount children, each scaling to 1 with a delay 200 longer
			// than the previous one, so StarsCount must not exceed the child count.
			for (var i = 0; i < levelStarsLayout.StarsCount; i++)
			{
				AnimationEffect.SetDuration(levelStarsLayout.Children[i], Duration);
				AnimationEffect.SetInterpolator(levelStarsLayout.Children[i], AnimationEffect.Interpolator.CustomEase);
				AnimationEffect.SetScaleTo(levelStarsLayout.Children[i], 1);
				AnimationEffect.SetStartDelay(levelStarsLayout.Children[i], StartDelay += 200);
			}
		}

		public void ShowAchievementMedals()
		{
			var StartDelay = 0;
			var Duration = 500;
			for (var i = 0; i < achievementMedalLayout.StarsCount; i++)
			{
				AnimationEffect.SetDuration(achievementMedalLayout.Children[i], Duration);
				AnimationEffect.SetInterpolator(achievementMedalLayout.Children[i], AnimationEffect.Interpolator.CustomEase);
				AnimationEffect.SetScaleTo(achievementMedalLayout.Children[i], 1);
				AnimationEffect.SetStartDelay(achievementMedalLayout.Children[i], StartDelay += 200);
			}
		}
		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			// Heights are captured only once, because after HeightRequest is set to 0 later
			// allocations would measure the collapsed size.
			if (FirstInit)
			{
				ExpandEffect.SetExpandHeight(ActivityDescription, (int)ActivityDescription.Height);
				ActivityDescription.HeightRequest = 0;
				ExpandEffect.SetExpandHeight(LevelDescription, (int)LevelDescription.Height);
				LevelDescription.HeightRequest = 0;
			}
			FirstInit = false;
		}

		/// <summary>
		/// Details panel: a rounded dark BoxView behind a stack holding a single grey label. Its
		/// HeightRequest is driven by ExpandOpacityEffect.
		/// </summary>
		public class GridDetails : Grid
		{
			public int ExpandedHeight;
			public StackLayout stackLayoutDetails;
			public Label labelDetails;
			BoxView boxViewDetails;

			public GridDetails()
			{
				HeightRequest = 1;
				VerticalOptions = LayoutOptions.FillAndExpand;
				WidthRequest = DisplayWidth;
				Padding = 0;
				Margin = new Thickness(20, 0);
				boxViewDetails = new BoxView { BackgroundColor = Color.FromRgb(35, 37, 41), CornerRadius = new CornerRadius(2, 12, 12, 12) };
				stackLayoutDetails = new StackLayout { Margin = 4, VerticalOptions = LayoutOptions.FillAndExpand };
				labelDetails = new Label { Text = "New", VerticalOptions = LayoutOptions.FillAndExpand, Margin = 4, TextColor = Color.FromRgb(145, 146, 148) };

				this.Children.Add(boxViewDetails);
				Children.Add(stackLayoutDetails);
				stackLayoutDetails.Children.Add(labelDetails);

				// With a single auto-height row, the BoxView and the stack share row 0, so the box
				// fills in behind the text.
				RowDefinitions = new RowDefinitionCollection {
					new RowDefinition { Height = GridLength.Auto }
				};
				Grid.SetRow(stackLayoutDetails, 0);
			}
		}
	}
}
