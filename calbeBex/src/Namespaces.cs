// Namespaces that the files import but from which no type is used.
namespace welroZo.allaFen.XMLUtilities { }
namespace welroZo.allaFen.FileFolderPath { }
namespace calbeBex.Utilities.VendorSpecifics { }
namespace calbeBex.AppClasses { }
