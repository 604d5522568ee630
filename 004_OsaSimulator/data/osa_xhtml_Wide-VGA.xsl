<?xml version="1.0" encoding="utf-8"?>
<!-- Renders an OSA XHTML page as HTML: copies the page and turns each menu input (value, onclick
     address) into a button that opens the address. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:template match="@*|node()">
    <xsl:copy><xsl:apply-templates select="@*|node()"/></xsl:copy>
  </xsl:template>
  <xsl:template match="*[local-name()='input'][@Protocol]">
    <input type="button" value="{@value}" onclick="location.href='{@onclick}'">
      <xsl:if test="@disabled='true'"><xsl:attribute name="disabled">disabled</xsl:attribute></xsl:if>
    </input>
  </xsl:template>
</xsl:stylesheet>
