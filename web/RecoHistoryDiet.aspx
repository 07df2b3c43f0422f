<%@ Page Language="C#" Inherits="RecoHistoryDiet" %>
