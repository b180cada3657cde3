<?xml version="1.0" encoding="utf-8"?>
<!-- Room rows of avail_S.csv: datum, then the columns in the order of the data log. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes"/>
  <xsl:template match="/">
    <Rooms>
      <xsl:for-each select="Rooms/Room">
        <Room>
          <xsl:copy-of select="datum"/>
          <xsl:copy-of select="typ"/>
          <xsl:copy-of select="typcode"/>
          <xsl:copy-of select="anzahl"/>
          <xsl:copy-of select="zaehltyp"/>
          <xsl:copy-of select="verteilungstyp"/>
        </Room>
      </xsl:for-each>
    </Rooms>
  </xsl:template>
</xsl:stylesheet>
