/*
 * Hosts a sequence of page controls in one panel and steps through them like a wizard, making only
 * the current page visible. SetPages registers the pages first; GoNext then asks the current page
 * to accept and moves forward, skipping wizard pages whose PageShowing(false) is false, and GoBack
 * skips backwards the same way. The index starts at -1 before any page is shown and becomes
 * pages.Count once navigation passes the end. The Can* methods and properties report what
 * navigation would do without moving the index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RalviRio.Controls
{
	internal sealed class WizardPanel : Panel
	{
		private List<Control> pages = new List<Control>();
		/// <summary>
		/// -1 means no page is shown yet; GoNext sets it to pages.Count after the last page, which
		/// IsFinished checks.
		/// </summary>
		private int pageIndex = -1;
		/// <summary>
		/// Index reached by the first GoNext; IsBackVisible hides Back on it even if skipped pages
		/// precede it.
		/// </summary>
		private int firstVisiblePage;

		public enum CanGoNextResult
		{
			SuccessNextStep,
			SuccessLastPage,
			PageAcceptingFailed
		}

		/// <summary>
		/// Replaces the page list and returns the largest width and height among the pages, e.g.
		/// 300x200 and 250x400 give 300x400.
		/// </summary>
		public Size SetPages(params Control[] pages)
		{
			this.pages.Clear();
			var pageSize = Size.Empty;

			foreach (var page in pages)
			{
				pageSize.Width = Math.Max(pageSize.Width, page.Width);
				pageSize.Height = Math.Max(pageSize.Height, page.Height);
				if (page.Parent != this)
				{
					page.Dock = DockStyle.Fill;
					Controls.Add(page);
				}
				this.pages.Add(page);
			}

			return pageSize;
		}

		public int PageIndex => pageIndex;

		public Control CurrentPage => PageAt(pageIndex);

		public Control PageAt(int index)
		{
			if (index < 0 || index >= pages.Count)
			{
				return null;
			}
			return pages[index];
		}

		private void SetPageIndex(int value)
		{
			pageIndex = value;
			for (var i = 0; i < pages.Count; i++)
			{
				pages[i].Visible = (i == pageIndex);
			}
		}

		public void GoBack()
		{
			// Plain controls are always stopped on; wizard pages only when PageShowing(false) is
			// true. Running below 0 leaves the index unchanged.
			var tempPageIndex = pageIndex;
			while (true)
			{
				tempPageIndex--;
				if (tempPageIndex < 0)
				{
					return;
				}
				if (!(pages[tempPageIndex] is IWizardPage page))
				{
					break;
				}
				if(page.PageShowing(false))
				{
					break;
				}
			}
			SetPageIndex(tempPageIndex);
		}

		public bool CanGoBack()
		{
			for (var i = pageIndex - 1; i >= 0; --i)
			{
				if (pages[i] is IWizardPage page && page.PageShowing(true))
				{
					return true;
				}
			}
			return false;
		}

		public bool GoNext()
		{
			bool initialNavigation = (pageIndex == -1);
			if (pageIndex != -1)
			{ 
				if(pages[pageIndex] is IWizardPage currentPage)
				{
					if (!currentPage.PageAccepting())
					{
						return false;
					}
				}
			}
			int tempPageIndex = pageIndex;
			while (true)
			{
				tempPageIndex++;
				if (tempPageIndex >= pages.Count)
				{
					// Passing the end skips SetPageIndex, so the last page stays visible.
					pageIndex = pages.Count;
					return true;
				}
				if (!(pages[tempPageIndex] is IWizardPage page))
				{
					break;
				}
				if (page.PageShowing(false))
				{
					break;
				}
			}
			if (initialNavigation)
			{
				firstVisiblePage = tempPageIndex;
			}
			SetPageIndex(tempPageIndex);
			return true;
		}

		public CanGoNextResult CanGoNext()
		{
			if (pageIndex != -1)
			{
				if (pages[pageIndex] is IWizardPage page)
				{
					if (!page.PageAccepting())
					{
						return CanGoNextResult.PageAcceptingFailed;
					}
				}
			}
			// Unlike GoNext, plain controls are not counted as a next step here.
			for (var i = pageIndex + 1; i < pages.Count; ++i)
			{
				if (pages[i] is IWizardPage otherPage && otherPage.PageShowing(true))
				{
					return CanGoNextResult.SuccessNextStep;
				}
			}
			return CanGoNextResult.SuccessLastPage;
		}

		public bool CurrentPageFinalChecksPassed()
		{
			return pageIndex == -1 || !(pages[pageIndex] is IFinalCheck page) || page.DoFinalCheck();
		}

		public bool IsFinished => pageIndex >= pages.Count;
		public bool IsLastPage => pageIndex == (pages.Count - 1);
		public bool IsBackVisible => pageIndex > firstVisiblePage;
		public bool IsSinglePageWizard => pages.Cast<IWizardPage>().Count(p => p.PageShowing(true)) == 1;
	}
}
