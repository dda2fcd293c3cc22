// Stand-in for outside libraries that src only imports and never calls (Hippo, Thinksquirrel TSGUI, Prime31 P31RestKit, a Swagger client): their namespaces, empty.
namespace Hippo { }
namespace Thinksquirrel.TSGUI { }
namespace P31RestKit { }
namespace IO.Swagger.Model { }
