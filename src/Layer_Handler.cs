/*
 * Finds a layer by name in a drawing's layer table, creating it there when it is missing, so that
 * entities can be put on it.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace Layer_Functions
{
    public static class Layer_Handler
    {
        /// <summary>
        /// Returns the layer's name once the layer exists in db.
        /// </summary>
        public static string GetLayer(Database db, string name)
        {
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                var lt = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                if (!lt.Has(name))
                {
                    LayerTableRecord ltr = new LayerTableRecord();
                    ltr.Name = name;

                    lt.UpgradeOpen();
                    lt.Add(ltr);
                    trans.AddNewlyCreatedDBObject(ltr, true);
                }
                trans.Commit();
            }
            return name;
        }
    }
}
