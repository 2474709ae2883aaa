<%@ Application Inherits="laptopDeals.MvcApplication" %>
