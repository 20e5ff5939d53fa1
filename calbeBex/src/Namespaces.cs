// Namespaces that the files import but from which no type is used.
namespace calbeBex.Utilities.VendorSpecifics { }
namespace calbeBex.AppClasses { }
