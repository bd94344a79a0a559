/*
 * Runs a prize shelf menu. At boot it builds one shelf per series of prizes and alternates them
 * between an upper and a lower scroll list, so each page shows two shelves. It keeps the page
 * icons in step with the upper list's scroll index. Shelf button presses are decoded from the
 * numbered shelf name and the caller's name into prize or series IDs. These open single or bundle
 * sell dialogs only when the prize is unlocked, owned or stocked enough. While a child dialog is
 * open both lists stop scrolling, and when it is dismissed every shelf is set up again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu_Prize : ELEZ_Menu {

    /// <summary>
    /// One icon per page; Update and OnBootFinish index this array by page number.
    /// </summary>
    public UI_SwitchObject[] PageIcons;
    public UI_ScrollList UpperShelfs;
    public UI_ScrollList DownerShelfs;
    /// <summary>
    /// Only this prefab's name is used, as the resource path for each new shelf.
    /// </summary>
    public ShelfController ShelfItemResource;

    /// <summary>
    /// 現在のページ数
    /// </summary>
    private int mCurrentPage;
    /// <summary>
    /// 棚一覧
    /// </summary>
    private List<ShelfController> mShelfs;

    protected override void Awake()
    {
        base.Awake();

        //　棚保持リストを作る
        mShelfs = new List<ShelfController>();
    }

    /// <summary>
    /// Page tracking follows the upper list only; the page buttons move both lists together.
    /// </summary>
    void Update()
    {
        //　ページ番号がスクロールの表示ページと異なっている場合
        if (mCurrentPage != UpperShelfs.GetScrollIndex())
        {
            //　古いページ番号ページアイコンの表示状態を非表示にする
            PageIcons[mCurrentPage].SetState(false);

            // Two shelves per page: 40 prizes with a SERIES_COUNT of 5 give 8 shelves and 4 pages.
            // The scroll index is clamped to 0 through that count.
            int pageCount = Prizes.GetPrizes().Length / Prizes.SERIES_COUNT / 2;
            //　ページ数を更新する
            mCurrentPage = Mathf.Clamp(UpperShelfs.GetScrollIndex(), 0, pageCount);

            //　新しいページ番号ページアイコンを表示状態にする
            PageIcons[mCurrentPage].SetState(true);
        }
    }

    public override void Boot(GameObject iResumeObject)
    {
        base.Boot(iResumeObject);

        //　棚情報を更新する
        UpperShelfs.ClearItems(true);
        // Both lists and the shelf list are emptied first so that a repeated Boot does not add a
        // second set of shelves.
        DownerShelfs.ClearItems(true);
        //　棚保持リスト情報を更新する
        mShelfs.Clear();

        // Integer division, so prizes beyond the last full series get no shelf.
        int shelfCount = Prizes.GetPrizes().Length / Prizes.SERIES_COUNT;
        for (int loop = 1; loop <= shelfCount; loop++)
        {
            //　棚アイテムリソースを生成する
            string resourcePath = ShelfItemResource.name;
            // Shelf numbers start at 1; odd ones go to the upper list and even ones to the lower,
            // so shelves 1 and 2 share the first page.
            ShelfController shelfItem = UI_Manager.CreateUI<ShelfController>(resourcePath);

            //　奇数番目の場合
            if (loop % 2 == 1)
            {
                //　上側にアイテムを追加する
                UpperShelfs.AddItem(shelfItem.GetComponent<UI_ScrollListItem>());
            }
            //　偶数番目の場合
            else
            {
                //　下側にアイテムを追加する
                DownerShelfs.AddItem(shelfItem.GetComponent<UI_ScrollListItem>());
            }

            //　棚の名称を変更する
            shelfItem.name = string.Format("MenuPart_ShelfItem_{0:00}", loop);

            //　棚アイテムを初期化する
            shelfItem.Setup(loop);

            //　棚リストに追加する
            mShelfs.Add(shelfItem);

            //　棚アイテムグループのボタンスクリプトを有効にする
            ELEZ_ButtonAction group = shelfItem.GetComponent<ELEZ_ButtonGroup>();
            // Each shelf was renamed with its two-digit number, such as MenuPart_ShelfItem_03,
            // which OnButtonPressed parses back into the shelf ID. Its button group and child
            // buttons are set up here.
            group.Setup();

            //　棚アイテムのボタンスクリプトを有効にする
            ELEZ_Button[] buttons = shelfItem.GetComponentsInChildren<ELEZ_Button>();
            foreach (ELEZ_Button button in buttons)
            {
                button.Setup();
            }
        }

        //　棚の説明表示を更新する
        UpdateStatus();
    }

    /// <summary>
    /// Waits one second, then sets up the given button.
    /// </summary>
    IEnumerator DelaySetup(ELEZ_Button aButton)
    {
        yield return new WaitForSeconds(1.0f);

        //　棚アイテムグループのボタンスクリプトを有効にする
        aButton.Setup();
    }

    protected override void OnBootFinish()
    {
        //　ページ一覧を通過し
        int pageCount = Prizes.GetPrizes().Length / Prizes.SERIES_COUNT / 2;
        // Resets the first pageCount icons, then selects page 0 to match a freshly built list.
        for (int i = 0; i < pageCount; i++)
        {
            //　オンオフ切り替えスクリプトに通常状態を設定する
            PageIcons[i].SetState(false);
        }

        //　ページ番号を初期化し
        mCurrentPage = 0;
        //　オンオフ切り替えスクリプトに選択状態を設定する
        PageIcons[mCurrentPage].SetState(true);

        //　棚の説明表示を更新する
        UpdateStatus();

        base.OnBootFinish();
    }

    /// <summary>
    /// ボタン押下時
    /// </summary>
    /// <remarks>
    /// ボタンのID名を参照し、該当する処理を行う。
    /// </remarks>
    /// <param name="iButton">押下されたボタン</param>
    public override void OnButtonPressed(ELEZ_ButtonAction iButton)
    {
        //　コールされたボタンが棚アイテムのグループである場合
        ELEZ_ButtonGroup shelfItem = iButton.GetComponent<ELEZ_ButtonGroup>();
        // Only button groups named as shelves are decoded, and the caller inside the group decides
        // which action runs.
        if (shelfItem != null && shelfItem.name.StartsWith("MenuPart_ShelfItem_"))
        {
            //　コールしたボタンを取得する
            ELEZ_ButtonAction caller = shelfItem.GetCaller();
            //　コールされたボタン名を取得する
            string callerName = caller.name;
            //　棚番号を取得する
            int shelfID = int.Parse(shelfItem.name.Replace("MenuPart_ShelfItem_", string.Empty));

            // 所持数ボタンである場合
            if (callerName.StartsWith("HaveCount"))
            {
                //　賞品番号を取得する
                int slotID = int.Parse(callerName.Replace("HaveCount_", string.Empty));
                // Prize ID from shelf and slot: shelf 3, slot 2 with a SERIES_COUNT of 5 gives
                // (3-1)*5+2 = 12.
                int infoID = ((shelfID - 1) * Prizes.SERIES_COUNT) + slotID;

                //　賞品情報を取得する
                Prize prize = Prizes.GetPrize(infoID);
                //　解放されていない場合
                if (prize.IsUnlock() == false)
                {
                    //　メニューを返す
                    return;
                }

                //　賞品販売ダイアログを表示する
                Menu_SellDialogs.SetDialogStatus(infoID);
                UI_Manager.BootChildMenu(this, "Menu_PrizeSellDialog");
            }
            //　セット付け料金ボタンである場合
            else if (callerName.StartsWith("BundlePrice"))
            {
                //　セット付け料金番号を取得する
                int priceID = int.Parse(callerName.Replace("BundlePrice_", string.Empty));
                // Button names number bundles from 1, so BundlePrice_1 reads entry 0 of
                // BUNDLE_COUNTS.
                int bundleCount = Prizes.BUNDLE_COUNTS[priceID - 1];

                // This is the shelf's first prize ID. Every prize in the series must hold at least
                // bundleCount items, or the press does nothing.
                int startID = ((shelfID - 1) * Prizes.SERIES_COUNT) + 1;
                for (int i = 0; i < Prizes.SERIES_COUNT; i++)
                {
                    Prize prizeInfo = Prizes.GetPrize(i + startID);
                    if (prizeInfo.GetCount() < bundleCount)
                    {
                        //　メニューを返す
                        return;
                    }
                }

                //　賞品販売ダイアログを表示する
                Menu_SellDialogs.SetDialogStatus(shelfID, Prizes.BUNDLE_COUNTS[priceID - 1]);
                UI_Manager.BootChildMenu(this, "Menu_PrizeSeriesSellDialog");
            }
            // 賞品画像ボタンである場合
            else if (callerName.StartsWith("PrizeImageSmall"))
            {
                //　賞品番号を取得する
                int prizeID = int.Parse(callerName.Replace("PrizeImageSmall_", string.Empty).Replace("(Clone)", string.Empty));

                //　賞品情報を取得する
                Prize prize = Prizes.GetPrize(prizeID);
                //　保持していない場合
                if (prize.IsHave() == false)
                {
                    //　メニューを返す
                    return;
                }

                //　賞品販売ダイアログを表示する
                Menu_SellDialogs.SetDialogStatus(prizeID);
                // The image button name carries the prize ID directly, with any "(Clone)" suffix
                // stripped. The dialog opens only for owned prizes.
                UI_Manager.BootChildMenu(this, "Menu_PrizeSellDialog");
            }
        }

        //　終了ボタンの場合
        if (iButton.name.StartsWith("Button_Back"))
        {
            // Back, page-add and page-down are tested independently, and every press still reaches
            // the base handler afterwards.
            Terminate();
        }

        //　次ページボタンの場合
        if (iButton.name.StartsWith("Button_PageAdd"))
        {
            //　スクロールページを更新する
            UpperShelfs.AddScrollIndex(1);
            // Both lists scroll together, so each page keeps its upper and lower shelf pair.
            DownerShelfs.AddScrollIndex(1);
        }

        //　前ページボタンの場合
        if (iButton.name.StartsWith("Button_PageDown"))
        {
            //　スクロールページを更新する
            UpperShelfs.AddScrollIndex(-1);
            DownerShelfs.AddScrollIndex(-1);
        }

        base.OnButtonPressed(iButton);
    }

    /// <summary>
    /// 子メニュー出現直後
    /// </summary>
    /// <param name="iMenu">子メニュー</param>
    protected override void OnBringInFinish(ELEZ_Menu iMenu)
    {
        base.OnBringInFinish(iMenu);

        //　棚のスクロールを停止する
        UpperShelfs.SetEnabled(false);
        // Scrolling is frozen once a child menu is fully shown, and resumes in OnDismiss.
        DownerShelfs.SetEnabled(false);
    }

    /// <summary>
    /// 子メニュー閉じる直前
    /// </summary>
    /// <param name="iMenu">子メニュー</param>
    protected override void OnDismiss(ELEZ_Menu iMenu)
    {
        base.OnDismiss(iMenu);

        //　棚のスクロールを再開する
        UpperShelfs.SetEnabled(true);
        DownerShelfs.SetEnabled(true);

        //　棚の説明表示を更新する
        UpdateStatus();
    }

    /// <summary>
    /// 棚の説明表示を更新する
    /// </summary>
    private void UpdateStatus()
    {
        //　すべての棚の表示を更新する
        foreach (ShelfController shelf in mShelfs)
        {
            // Re-running Setup with each shelf's own series ID refreshes what the shelf shows
            // after a child dialog closes.
            shelf.Setup(shelf.GetSeriesID());
        }
    }
}
