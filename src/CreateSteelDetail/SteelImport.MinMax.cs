using System;
using Autodesk.Revit.DB;

namespace CreateSteelDetail
{
    /// <summary>
    /// 点の範囲(X・Y)を記録する。SteelImportDS.csのMinMaxと同じもので、そのファイルがビルドに入るまでの間
    /// SteelImport.ProcessAxesのためにここに置く(SteelImportDS.csをビルドに入れるときにこのファイルを削除する)
    /// </summary>
    class MinMax
    {
        private double dMinX = Double.MaxValue;
        private double dMinY = Double.MaxValue;
        private double dMaxX = Double.MinValue;
        private double dMaxY = Double.MinValue;

        public void Update(XYZ xyz)
        {
            if (dMinX > xyz.X) dMinX = xyz.X;
            if (dMinY > xyz.Y) dMinY = xyz.Y;

            if (dMaxX < xyz.X) dMaxX = xyz.X;
            if (dMaxY < xyz.Y) dMaxY = xyz.Y;
        }
    }
}
