/*
 * Drives the kit's controls and dialogs the way a player would, and checks what results. Each test
 * first boots a scene through Player. It then either instantiates a prefab from Resources or
 * builds objects by hand, and acts on them by setting properties, running frames, or calling
 * Player.Execute with click, type or show. The assertions read sprite names, fill amounts, active
 * states, button states and the show listing. NewPager assembles a pager whose show callback only
 * records page numbers. BootModelChange clears saved prefs and the common UI before loading the
 * ModelChange scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// src controls and dialogs built on the UI kit, driven as the player drives them.
	public class UiKitTests
	{
		static GameObject NewPrefabInstance(string path)
		{
			// Instantiates a copy of the asset loaded from the Resources path, so the test changes
			// the copy and not the loaded prefab.
			return Object.Instantiate(Resources.Load<GameObject>(path)) as GameObject;
		}

		static IEnumerator NoWork()
		{
			// The pager's show callback must return an IEnumerator; this one ends at once, so a
			// page counts as shown with no work done.
			yield break;
		}

		[Fact]
		public void ButtonTogglerShowsTheSelectedSpriteAndRestoresTheNormalOne()
		{
			Player.Boot("Empty");
			GameObject button = NewPrefabInstance("UI/Common/ToggleButton");
			UISprite sprite = button.GetComponent<UISprite>();
			// The base sprite and the child m_selectedSprite get different names, so each
			// assertion shows which one the toggler put on the button's own sprite.
			sprite.spriteName = "btn_normal";
			ButtonToggler toggler = button.GetComponent<ButtonToggler>();
			button.transform.Find("m_selectedSprite").GetComponent<UISprite>().spriteName = "btn_selected";

			toggler.Selected = true;
			Player.RunFrames(1);
			Assert.Equal("btn_selected", sprite.spriteName);

			toggler.Selected = false;
			Player.RunFrames(1);
			Assert.Equal("btn_normal", sprite.spriteName);
		}

		[Fact]
		public void ProgressBarRevealsAndFillsItsBarResetsAndTurnsItsIndicator()
		{
			Player.Boot("Empty");
			ProgressBar progress = NewPrefabInstance("UI/Common/ProgressBar").GetComponent<ProgressBar>();
			UISprite bar = progress.transform.Find("m_bar").GetComponent<UISprite>();
			// The bar starts hidden, so the first assertion shows that setting Progress activates
			// it again.
			bar.gameObject.SetActive(false);

			progress.Progress = 0.4f;
			Assert.True(bar.gameObject.activeSelf);
			Assert.Equal(0.4f, bar.fillAmount);

			// Reset puts the title back to its waiting text and empties the fill.
			progress.Reset();
			Assert.Equal("準備中...", progress.Title);
			Assert.Equal(0f, bar.fillAmount);

			// one revolution a second: 6 frames of 1/30 s turn it 72 degrees
			Player.RunFrames(6);
			Transform indicator = progress.transform.Find("m_rollingIndicator");
			// Compared to one decimal place, which absorbs float rounding from adding up six frame
			// steps.
			Assert.Equal(72f, indicator.localEulerAngles.z, 1);
		}

		/// <summary>
		/// Builds a Pager root with a UIPanel and the Grid, Prev and Next children, so "click
		/// Pager/Next" resolves. The test's fetch answers page requests. The buttons come back
		/// through out parameters so their active state can be checked.
		/// </summary>
		static PagenateController<string> NewPager(out UIButton prev, out UIButton next, List<int> shown,
			System.Action<int, System.Action<string[], int>> fetch)
		{
			Player.Boot("Empty");
			GameObject root = new GameObject("Pager");
			root.AddComponent<UIPanel>();
			UIGrid grid = new GameObject("Grid").AddComponent<UIGrid>();
			grid.transform.parent = root.transform;
			prev = new GameObject("Prev").AddComponent<UIButton>();
			prev.transform.parent = root.transform;
			next = new GameObject("Next").AddComponent<UIButton>();
			next.transform.parent = root.transform;
			return new PagenateController<string>(prev, next, grid, fetch, (page, items) =>
			{
				shown.Add(page);
				return NoWork();
			});
		}

		[Fact]
		public void PagerShowsTheFirstPageAndTheNextButtonTurnsToTheLast()
		{
			List<int> shown = new List<int>();
			UIButton prev, next;
			PagenateController<string> pager = NewPager(out prev, out next, shown,
				(page, answer) => answer(new[] { "item" + page }, 3));

			pager.FirstPage();
			Player.RunFrames(3);
			Assert.Equal(new[] { 1 }, shown);
			// On page 1 of 3 only Next shows; on page 2 both show; on page 3 only Prev shows.
			Assert.False(prev.gameObject.activeSelf);
			Assert.True(next.gameObject.activeSelf);

			Player.Execute("click Pager/Next");
			Assert.Equal(new[] { 1, 2 }, shown);
			Assert.True(prev.gameObject.activeSelf);
			Assert.True(next.gameObject.activeSelf);

			Player.Execute("click Pager/Next");
			Assert.Equal(3, pager.CurrentPage);
			Assert.True(prev.gameObject.activeSelf);
			Assert.False(next.gameObject.activeSelf);
		}

		[Fact]
		public void PagerRefusesPrevOnTheFirstPageAndASecondTapWhileAPageLoads()
		{
			List<int> shown = new List<int>();
			List<int> asked = new List<int>();
			// Holds the latest answer callback, so the test decides when a fetch completes; until
			// it is called, that page stays loading.
			System.Action<string[], int> pending = null;
			UIButton prev, next;
			PagenateController<string> pager = NewPager(out prev, out next, shown, (page, answer) =>
			{
				asked.Add(page);
				pending = answer;
			});
			pager.FirstPage();
			// Answering page 1 with 5 pages leaves later pages to move to.
			pending(new[] { "a" }, 5);
			Player.RunFrames(3);

			// before the first page there is none: nothing is fetched, and the buttons stay usable
			prev.OnClick();
			Player.RunFrames(3);
			Assert.Equal(new[] { 1 }, asked);

			next.OnClick();
			next.OnClick();
			Player.RunFrames(3);
			// Two taps while page 2 is still loading ask the server only once: asked is [1, 2],
			// not [1, 2, 3].
			Assert.Equal(new[] { 1, 2 }, asked);
			pending(new[] { "b" }, 5);
			Player.RunFrames(3);
			// Once page 2 is answered, only pages 1 and 2 have been shown, so the second tap
			// queued nothing.
			Assert.Equal(new[] { 1, 2 }, shown);

			next.OnClick();
			Player.RunFrames(3);
			// With the load finished, Next works again and asks for page 3.
			Assert.Equal(new[] { 1, 2, 3 }, asked);
		}

		[Fact]
		public void OkDialogShowsItsTextsAndItsButtonClosesItAndRunsTheCallback()
		{
			Player.Boot("Empty");
			bool closed = false;
			// The last argument sets closed, so the test can see the callback ran.
			OkDialog.Open(null, "お知らせ", "メンテナンスが終わりました", () => closed = true);

			string shown = Player.Execute("show");
			Assert.Contains("UILabel.text: \"お知らせ\"", shown);
			Assert.Contains("UILabel.text: \"メンテナンスが終わりました\"", shown);

			// A command that succeeds gives empty output, which Walk.Command also relies on.
			Assert.Equal("", Player.Execute("click OkDialog(Clone)/m_okButton"));
			Assert.True(closed);
			Assert.DoesNotContain("OkDialog", Player.Execute("show"));
		}

		[Fact]
		public void YesNoDialogShowsItsButtonLabelsAndNoRunsOnlyTheNoCallback()
		{
			Player.Boot("Empty");
			int yes = 0, no = 0;
			// Counters rather than flags show that only No ran, and that it ran exactly once.
			YesNoDialog.Open(null, "確認", "売却しますか？", "売却する", "やめる", () => yes++, () => no++);

			string shown = Player.Execute("show");
			Assert.Contains("UILabel.text: \"売却する\"", shown);
			Assert.Contains("UILabel.text: \"やめる\"", shown);

			Player.Execute("click YesNoDialog(Clone)/m_noButton");
			Assert.Equal(0, yes);
			Assert.Equal(1, no);
			Assert.DoesNotContain("YesNoDialog", Player.Execute("show"));
		}

		static void BootModelChange()
		{
			// Clearing prefs and destroying the common UI means the ModelChange scene starts from
			// empty local data; 60 frames then let the scene set itself up.
			PlayerPrefs.DeleteAll();
			CommonUIMain.Destroy();
			Player.Boot("ModelChange");
			Player.RunFrames(60);
		}

		[Fact]
		public void ModelChangeEnablesTransferOnlyWhenCodeAndPasswordAreTyped()
		{
			BootModelChange();
			UIButton submit = GameObject.Find("ModelChange/m_submitTransferButton").GetComponent<UIButton>();
			Assert.False(submit.isEnabled);

			// each input runs its change handler (scene data), which enables submit once both are filled
			Player.Execute("type ModelChange/m_transferCodeInput ABCD1234");
			Assert.False(submit.isEnabled);

			Player.Execute("type ModelChange/m_passwordInput 12345");
			Assert.True(submit.isEnabled);
		}

		[Fact]
		public void ModelChangeRefusesAPasswordThatIsNotFiveDigitsUntilTheDialogIsClosed()
		{
			BootModelChange();
			Player.Execute("type ModelChange/m_transferCodeInput ABCD1234");
			// "12a4" has a letter and only four characters, so it breaks the five-digit rule both
			// ways.
			Player.Execute("type ModelChange/m_passwordInput 12a4");
			Player.Execute("click ModelChange/m_submitTransferButton");
			Assert.Contains("パスワードは半角数字5文字で入力して下さい。", Player.Execute("show"));

			// while the dialog is up, another submit is ignored
			Player.Execute("click ModelChange/m_submitTransferButton");
			// Still exactly one OkDialog after the second submit.
			Assert.Single(Object.FindObjectsOfType<OkDialog>());

			Player.Execute("click OkDialog(Clone)/m_okButton");
			Assert.Empty(Object.FindObjectsOfType<OkDialog>());
			Player.Execute("click ModelChange/m_submitTransferButton");
			// After the dialog is closed, the same submit opens a new one, so submits were refused
			// only while the dialog was up.
			Assert.Single(Object.FindObjectsOfType<OkDialog>());
		}
	}
}
