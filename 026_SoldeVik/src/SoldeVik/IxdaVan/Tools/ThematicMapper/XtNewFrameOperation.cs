/*
 * Wraps ArcMap's element-creation operation so that it reports it cannot be undone or redone,
 * through both the IOperation-prefixed members and the plain members. Do, the menu string, Name
 * and Elements pass straight through to the base class. Undo and Redo still call the base, but any
 * exception they raise is logged and swallowed.
 */
using System;
using ESRI.ArcGIS.ArcMapUI;

namespace SoldeVik.IxdaVan.Tools.ThematicMapper {
    public class XtNewFrameOperation : ESRI.ArcGIS.ArcMapUI.ElementNewOperationClass {
        /// <summary>
        /// All four CanUndo and CanRedo overrides return false, whatever state the base operation
        /// is in.
        /// </summary>
        public override bool IOperation_CanRedo {
            get { return false; }
        }

        public override bool IOperation_CanUndo {
            get { return false; }
        }

        public override string IOperation_MenuString {
            get { return base.IOperation_get_MenuString(); }
        }

        public override void IOperation_Do() {
            base.IOperation_Do();
        }

        public override void IOperation_Redo() {
            // Logger.Error records the exception, and the caller then sees a normal return.
            try {
                base.IOperation_Redo();
            } catch (Exception ex) {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex);
            }
        }

        public override void IOperation_Undo() {
            try {
                base.IOperation_Undo();
            } catch (Exception ex) {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex);
            }
        }

        public override bool CanRedo {
            get { return false; }
        }

        public override bool CanUndo {
            get { return false; }
        }

        public override string MenuString {
            get { return base.MenuString; }
        }

        /// <summary>
        /// Do is not wrapped in a try block, so its exceptions reach the caller, unlike those from
        /// Undo and Redo.
        /// </summary>
        public override void Do() {
            base.Do();
        }

        public override void Redo() {
            try {
                base.Redo();
            } catch (Exception ex) {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex);
            }
        }

        public override void Undo() {
            try {
                base.Undo();
            } catch (Exception ex) {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex);
            }
        }

        /// <summary>
        /// Only the setter is overridden, so reads use the inherited getter unchanged; the same
        /// holds for Elements below.
        /// </summary>
        public override string Name {
            set { base.Name = value; }
        }

        public override ESRI.ArcGIS.Carto.IEnumElement Elements {
            set { base.Elements = value; }
        }
    }
}
