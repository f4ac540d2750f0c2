/*
 * Stores views whose names are read through Text and written through SaveText, not kept as a
 * column of views. Every read goes through ViewSelect and ReadView.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class ViewDAO : DAOBase
    {
        private static readonly string ViewSelect = "SELECT view_id, " + Text("view", "view_id", "name") + " AS name FROM views ";

        private static View ReadView(NpgsqlDataReader reader)
        {
            View view = new View();
            view.ViewID = Get<int>(reader, "view_id");
            view.Name = Get<string>(reader, "name");
            return view;
        }

        public View GetViewByID(int ViewID, int? LanguageID)
        {
            // LanguageID is passed first, so it is @p0, and ViewID second, which is why the filter
            // reads @p1.
            return QueryOne<View>(ViewSelect + "WHERE view_id = @p1", ReadView, LanguageID, ViewID);
        }

        /// <summary>Saves a new view (ViewID null) or the view's name in the language; returns its ID.</summary>
        public int SaveView(View ViewToSave, int LaguageID)
        {
            // A new view gets its row first, so SaveText has an ID to use. A later call with the
            // same object skips the insert and passes only the name for the given language.
            if (ViewToSave.ViewID == null)
                ViewToSave.ViewID = (int)Scalar("INSERT INTO views DEFAULT VALUES RETURNING view_id");
            SaveText("view", ViewToSave.ViewID.Value, "name", LaguageID, ViewToSave.Name);
            return ViewToSave.ViewID.Value;
        }

        public bool DeleteView(int ViewID)
        {
            // Also removes the texts saved under entity 'view' for this ID, which is the key
            // SaveView gives SaveText.
            return Execute("DELETE FROM views WHERE view_id = @p0; DELETE FROM texts WHERE entity = 'view' AND entity_id = @p0", ViewID) > 0;
        }

        public List<View> GetViews(int? LanguageID)
        {
            return Query<View>(ViewSelect + "ORDER BY name", ReadView, LanguageID);
        }
    }
}
