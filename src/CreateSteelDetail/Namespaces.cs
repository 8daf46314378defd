// Scaffold: removed once RvGeom and RvSteel join the build.
namespace RvGeom { }
namespace RvSteel { }
