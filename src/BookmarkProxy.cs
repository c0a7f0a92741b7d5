/*
 * Keeps the player's map bookmarks in step with the server's "bookmarks.json" resources by
 * loading, adding, updating and removing custom bookmarks. Every reply replaces the whole stored
 * BookmarksVO, and the same steps then follow. Preset wild names are rewritten as localized text
 * plus level, and the caller's callback gets the new object. Next, presets sharing a custom
 * bookmark's coordinates are flagged, and finally "BOOKMARKS_UPDATED" is sent. Before any reply,
 * lookups fall back to the bookmarks carried in the player data.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PrivetorUtilities;

public class BookmarkResponse : BaseVO
{
    public BookmarksVO result;
}

public class BookmarkProxy : Proxy
{
    public new const string NAME = "BookmarkProxy";

    private BookmarksVO _bookmarks;

    public BookmarkProxy()
        : base(NAME) { }

    /// <summary>
    /// The first call sends no arguments; once bookmarks are held, last_updated goes with the
    /// request.
    /// </summary>
    public void Load(System.Action<BookmarksVO> callback = null)
    {
        Dictionary<string, string> args = null;

        if (_bookmarks != null)
        {
            args = new Dictionary<string, string>();
            args.Add("last_updated", _bookmarks.last_updated.ToString());
        }
        DServerConnection.instance.Get<BookmarkResponse>("bookmarks.json", args, (BookmarkResponse response) =>
            {
                this._bookmarks = response.result;
                RefactWildsName();
                // The callback runs before CheckDuplicatedItems, so it sees the object before this
                // reply's preset flags are set.
                if (callback != null)
                {
                    callback(_bookmarks);
                }
                CheckDuplicatedItems();
                SendNotification("BOOKMARKS_UPDATED");
            }, null, true, true, false);
    }

    public BookmarksVO Bookmarks
    {
        get { return _bookmarks; }
    }

    /// <summary>
    /// Wraps a simple bookmark as a custom one with all tags off and an empty comment, so both add
    /// paths share the duplicate check and the request.
    /// </summary>
    public void AddCustomBookmark(BookmarksVO.SimpleBookmarkVO bookmarkVO, System.Action<BookmarksVO> callback = null)
    {
        BookmarksVO.CustomBookmarkVO vo = new BookmarksVO.CustomBookmarkVO();
        vo.x = bookmarkVO.x;
        vo.y = bookmarkVO.y;
        vo.name = bookmarkVO.name;
        vo.tag_pigeon = false;
        vo.tag_sword = false;
        vo.tag_star = false;
        vo.comment = string.Empty;

        AddCustomBookmark(vo, callback);
    }

    public void AddCustomBookmark(BookmarksVO.CustomBookmarkVO bookmarkVO, System.Action<BookmarksVO> callback = null)    
    {
        // These coordinates already hold a custom bookmark, so no request is made. The callback
        // still gets the current bookmarks, and a toaster reports the duplicate.
        if (IsCustomizeBookmark(bookmarkVO.x, bookmarkVO.y))
        {
            if (callback != null)
            {
                callback(_bookmarks);
            }

            ToasterProxy toaster = Facade.RetrieveProxy("toaster") as ToasterProxy;
            toaster.ShowMessage(DI18n.T("common.bookmark.exist"), "toaster_i");
            return;
        }

        Dictionary<string, string> args = BuildDict(bookmarkVO);

        DServerConnection.instance.Post<BookmarkResponse>("bookmarks.json", args, (BookmarkResponse response) =>
            {
                this._bookmarks = response.result;
                RefactWildsName();
                if (callback != null)
                {
                    callback(_bookmarks);
                }
                CheckDuplicatedItems();
                ToasterProxy.ShowMessage(DI18n.T("toaster.targetbookmarked"), "toaster_i");
                SendNotification("BOOKMARKS_UPDATED");
            }, null, true, true, false, true);
    }

    public void RemoveCustomBookmark(BookmarksVO.CustomBookmarkVO bookmarkVO, System.Action<BookmarksVO> callback = null)
    {
        // The id goes into the path, e.g. id 7 gives "bookmarks/7.json"; Update uses the same path
        // with a PUT.
        DServerConnection.instance.Delete<BookmarkResponse>("bookmarks/" + bookmarkVO.id.ToString() + ".json", (BookmarkResponse response) =>
        {
            this._bookmarks = response.result;
            RefactWildsName();
            if (callback != null)
            {
                callback(_bookmarks);
            }
            CheckDuplicatedItems();
            SendNotification("BOOKMARKS_UPDATED");
        }, null, true, true, false);
    }

    public void Update(BookmarksVO.CustomBookmarkVO bookmarkVO, System.Action<BookmarksVO> callback = null)
    {
        Dictionary<string, string> args = BuildDict(bookmarkVO);

        DServerConnection.instance.Put<BookmarkResponse>("bookmarks/" + bookmarkVO.id.ToString() + ".json", args, (BookmarkResponse response) =>
        {
            this._bookmarks = response.result;
            RefactWildsName();
            if (callback != null)
            {
                callback(_bookmarks);
            }
            CheckDuplicatedItems();
            SendNotification("BOOKMARKS_UPDATED");
            ToasterProxy.ShowMessage(DI18n.T("toaster.bookmarkchanged"), "toaster_i");
        }, null, true, true, false);
    }

    /// <summary>
    /// Form fields named bookmark[...]; bools pass through ToString, so they arrive as "True" or
    /// "False".
    /// </summary>
    private Dictionary<string, string> BuildDict(BookmarksVO.CustomBookmarkVO bookmarkVO)
    {
        return new Dictionary<string, string>()
        {
            {"bookmark[x]", bookmarkVO.x.ToString()},
            {"bookmark[y]", bookmarkVO.y.ToString()},
            {"bookmark[name]", bookmarkVO.name},
            {"bookmark[tag_pigeon]", bookmarkVO.tag_pigeon.ToString()},
            {"bookmark[tag_sword]", bookmarkVO.tag_sword.ToString()},
            {"bookmark[tag_star]", bookmarkVO.tag_star.ToString()},
            {"bookmark[comment]", bookmarkVO.comment}
        };
    }

    /// <summary>
    /// Flags presets whose x and y match any custom bookmark, across attackers, defenders, cities
    /// and wilds. Flags are only set here, never cleared.
    /// </summary>
    private void CheckDuplicatedItems()
    {
        for (int i = 0; i < _bookmarks.customs.Count; i++)
        {
            CheckDuplicatedItems(_bookmarks.customs[i], _bookmarks.presets.attackers);
            CheckDuplicatedItems(_bookmarks.customs[i], _bookmarks.presets.defenders);
            CheckDuplicatedItems(_bookmarks.customs[i], _bookmarks.presets.cities);
            CheckDuplicatedItems(_bookmarks.customs[i], _bookmarks.presets.wilds);
        }
    }

    /// <summary>
    /// Stops at the first match, so a second preset on the same coordinates in this list stays
    /// unflagged.
    /// </summary>
    private void CheckDuplicatedItems(BookmarksVO.CustomBookmarkVO customizeItem, List<BookmarksVO.SimpleBookmarkVO> presetItems)
    {
        for (int i = 0; i < presetItems.Count; i++)
        {
            if (presetItems[i].x == customizeItem.x && presetItems[i].y == customizeItem.y)
            {
                presetItems[i].bExistInCustomize = true;
                return;
            }
        }
    }

    /// <summary>
    /// Reads through BookMarks, so before any reply it checks the player data's bookmarks and
    /// stores them as _bookmarks.
    /// </summary>
    private bool IsCustomizeBookmark(int x, int y)
    {
        for (int i = 0; i < this.BookMarks.customs.Count; i++)
        {
            if (BookMarks.customs[i].x == x && BookMarks.customs[i].y == y)
            {
                return true;
            }
        }
        return false;
    }

    public BookmarksVO.CustomBookmarkVO GetCustomizeBookmark(int x, int y)
    {
        // Tests the plain field, so before any bookmarks are held this returns null instead of
        // falling back to the player data.
        if (Bookmarks == null || Bookmarks.customs == null)
        {
            return null;
        }
        for (int i = 0; i != this.BookMarks.customs.Count; ++i )
        {
            if( BookMarks.customs[i].x == x && BookMarks.customs[i].y == y )
            {
                return BookMarks.customs[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 刷新野蛮人名字和等级
    /// </summary>
    private void RefactWildsName()
    {
        // Names are overwritten in place: "Goblin" at level 3 becomes the text for key
        // "map.goblin.name", two spaces, then "3". Running this twice on the same data would feed
        // that text back into the key, so it runs once per fresh reply.
        for (int i = 0; i < _bookmarks.presets.wilds.Count;i++ )
        {
            _bookmarks.presets.wilds[i].name = DI18n.T("map." + _bookmarks.presets.wilds[i].name.ToLower() + ".name") + "  " + _bookmarks.presets.wilds[i].level.ToString();
        }
    }

    /// <summary>
    /// Lazily falls back to the bookmarks in the player data; the setter also localizes wild names
    /// on assignment.
    /// </summary>
    private BookmarksVO BookMarks
    {
        get
        {
            if (_bookmarks == null)
            {
                _bookmarks = PlayerProxy.Instance.PlayerVO.bookmarks;
            }

            return _bookmarks;
        }
        set
        {
            _bookmarks = value;
            RefactWildsName();
        }
    }

    /// <summary>
    /// Looked up from the facade on every access; the as cast yields null if the registered proxy
    /// is another type.
    /// </summary>
    protected ToasterProxy ToasterProxy
    {
        get
        {
            return Facade.RetrieveProxy("toaster") as ToasterProxy;
        }
    }

    protected PlayerProxy PlayerProxy
    {
        get
        {
            return Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        }
    }
}
