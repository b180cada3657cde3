<?xml version="1.0" encoding="utf-8"?>
<!-- Restriction rows of avail_S.csv: datum, then the columns in the order of the data log. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes"/>
  <xsl:template match="/">
    <Restrictions>
      <xsl:for-each select="Restrictions/Restriction">
        <Restriction>
          <xsl:copy-of select="datum"/>
          <xsl:copy-of select="typ"/>
          <xsl:copy-of select="typcode"/>
          <xsl:copy-of select="preiscode"/>
          <xsl:copy-of select="lengthofstay"/>
          <xsl:copy-of select="days"/>
          <xsl:copy-of select="restriction"/>
          <xsl:copy-of select="status"/>
        </Restriction>
      </xsl:for-each>
    </Restrictions>
  </xsl:template>
</xsl:stylesheet>
