// Namespaces the framework's files name in using directives without using a type from them.
namespace ObroVik.WF { }
namespace ObroVik.WSM { }
namespace ObroVik.ExpressApp { }
namespace ObroVik.Forms { }
namespace ObroVik.Controls { }
namespace ObroVik.OL.Dev { }
namespace ObroVik.Localization { }
namespace ObroVik.OL { }
namespace ObroVik.Projects.Common.Attributes { }
namespace ObroVik.Projects.Common.Collections { }
