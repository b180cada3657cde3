<?xml version="1.0" encoding="utf-8"?>
<!-- Rate rows of avail_S.csv: datum, then the columns in the order of the data log. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes"/>
  <xsl:template match="/">
    <Rates>
      <xsl:for-each select="Rates/Rate">
        <Rate>
          <xsl:copy-of select="datum"/>
          <xsl:copy-of select="typ"/>
          <xsl:copy-of select="invcode"/>
          <xsl:copy-of select="typcode"/>
          <xsl:copy-of select="preiscode"/>
          <xsl:copy-of select="preisschicht"/>
          <xsl:copy-of select="status"/>
          <xsl:copy-of select="gaeste"/>
          <xsl:copy-of select="alterscode"/>
          <xsl:copy-of select="preis"/>
          <xsl:copy-of select="dezimalstellen"/>
          <xsl:copy-of select="waehrung"/>
        </Rate>
      </xsl:for-each>
    </Rates>
  </xsl:template>
</xsl:stylesheet>
